/*
 * Animates one UI bead: a time value rises toward 1 while the image's colour and scale go from
 * their starting values to the targets and back. Awake records the starting values, Initialize
 * sets the targets, and ProgressAnimation advances each step. ResetTime starts a new cycle, and
 * TruncateTime parks the bead at the end of a cycle, where it shows its starting look.
 */
using UnityEngine;
using UnityEngine.UI;
using IXVELIX.Interpolations;

public class LoaderBead : MonoBehaviour {

	private float animTimeValue;

	float AnimTimeValue
	{
		get
		{
			return animTimeValue;
		}
		set
		{
			// Only the upper end is clamped, so once a cycle ends, further progress keeps the bead
			// at its starting colour and scale.
			if (value > 1f)
				animTimeValue = 1f;
			else
				animTimeValue = value;
		}
	}

	public Color initialColor;
	public Color targetColor;

	public Vector3 initialScale;
	public Vector3 targetScale;

	RectTransform rectTransform;

	Image image;

	float t;

	public void Initialize(Color tarColor, Vector3 tarScale)
	{
		targetColor = tarColor;
		targetScale = tarScale;

		TruncateTime();
	}

	// Use this for initialization
	void Awake () 
	{
		rectTransform = GetComponent<RectTransform>();
		initialScale = rectTransform.localScale;

		image = GetComponent<Image>();
		initialColor = image.color;

		TruncateTime();
	}

	public Color TargetColor
	{
		get
		{
			return targetColor;
		}
		set
		{
			targetColor = value;
		}
	}


	public void ResetTime()
	{
		animTimeValue = 0;
		t = 0;
	}

	public void TruncateTime()
	{
		animTimeValue = 1;
		t = 0;
	}
		
	public void ResetBead()
	{
		rectTransform.localScale = initialScale;
		image.color = initialColor;
	}

	public void ProgressAnimation(float timeIncrement)
	{
		AnimTimeValue += timeIncrement;

		// Triangle wave: time 0.25 gives t 0.5, 0.5 gives 1 (the full target), and 1 gives 0.
		t = (AnimTimeValue < 0.5f) ? (AnimTimeValue * 2) : ((1 - AnimTimeValue) * 2);

		image.color = Color.Lerp(initialColor, targetColor, Interpolation.SmoothStep(t));
		rectTransform.localScale = Vector3.Lerp(initialScale, targetScale, Interpolation.SmoothStep(t));
	}

	public void DisableImage()
	{
		image.enabled = false;
	}

	public void EnableImage()
	{
		image.enabled = true;
	}
}
