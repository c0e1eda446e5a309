using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Linq;
using System.Globalization;

public class ProgressBar : MonoBehaviour {
	private const int stampCount = 3;
	[SerializeField] private int crateType = 0;
	[SerializeField] private Slider sliderProgressBar;
	[SerializeField] private Text progressBarStarText;
	[SerializeField] private ParticleSystem starDust;
	[SerializeField] private GameObject[] stars;
	[SerializeField] private Image[] lines;
	[SerializeField] private float[] lineHeight;
	[SerializeField] private GameObject firstStar;

	public void Awake(){
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(false);
		}
		for(int i = 0; i <lines.Length; i++)
		{
			lines[i].gameObject.SetActive(false);
		}

	}
	
	public void OnEnable(){
		/// For the ongoing animation with star generation, if the particle system is empty, it takes only the current one
		if (starDust == null) 
		{
			starDust = GetComponent<ParticleSystem>();
		}
		/// Modifies some properties of the particle system
		starDust.time = Random.Range(1f,2f);
		starDust.emissionRate = Random.Range(1f,2f);
		// Obtains all available levels from a crateType value (integer)
		List<Level> levelsList = LevelManager.instance.GetLevelArray<Level>(crateType);
		if(levelsList.Count > 0)
		{
			int stamps = 0;
			int levelsWithStamps = 0;
			/// Gets total number of stamps and number of levels that have stamps received
			int[] stampArray = new int[stampCount];
			for (int i = 0; i < levelsList.Count; i++)
			{
				stamps += levelsList[i].stampsReceived;
				if(levelsList[i].stampsReceived > 0)
				{
					levelsWithStamps++;
				}
				if(levelsList[i].stampsReceived != 0)
				{
					stampArray[levelsList[i].stampsReceived-1]++;
				}
			}
			int stampIndex = 0;
			int stampType = -1;
			for(int j = 0; j< stampArray.Length;j++)
			{
				// A colour is chosen only when every level has at least one stamp; the lowest tier
				// present wins.
				if(stampArray[j] > 0 && levelsWithStamps == levelsList.Count)
				{
					stampType = j;
					break;
				}
			}
			// the variable below is used to create the percentage number and the progress bar progression
			/// 레벨의 수만큼 마지막 스탬프를 받은경우를 대비
			int totalStamps = (levelsList.Count) * 5;
			/// set progress bar lines and star color
			if(stampType != -1)
			{
				for(int i = 0; i < stars.Length; i++)
				{
					// Shows stars up to and including the tier index, so tier 2 shows stars 0, 1
					// and 2.
					stars[i].SetActive(stampType >= i);
				}
				for(int j = 0; j < lines.Length; j++)
				{
					lines[j].gameObject.SetActive(true);
					lines[j].color = Master.instance.stampColors[stampType];
					firstStar.gameObject.SetActive(false);
				}
			}
			/// With no stamps at all the score is 0, so the fill is hidden
			stamps = (stamps * 2) - levelsWithStamps;
			if (stamps == 0)
			{
				sliderProgressBar.fillRect.gameObject.SetActive(false);
			}
			else
			{
				sliderProgressBar.fillRect.gameObject.SetActive(true);
			}
			progressBarStarText.text = ((float)stamps / totalStamps).ToString("P0", CultureInfo.InvariantCulture);
			// The extra 1 keeps a sliver of fill above the shown percentage. Example: 6 of 20
			// shows 30% while the slider sits at 0.35.
			sliderProgressBar.value = (float)(1 + stamps) / totalStamps;
		}
	}
}
