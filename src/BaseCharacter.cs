/*
 * Moves a box-shaped crate across a tile grid by tipping it over one bottom edge at a time, and
 * tracks the grid cells it covers. Move locks input and runs PlayMove, which takes the next cells
 * from CalcNewFields and checks them against the field manager. It then rotates the crate 90
 * degrees about the pivot from GetOffset, snaps it, and handles a win, an ice slide or a switch. A
 * blocked tip plays the skin's jump animation instead. lockInteraction gates every move, and the
 * move, slide and jump paths clear it, except on a win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IXVELIX.Coroutines;
using IXVELIX.Interpolations;

public class BaseCharacter : MonoBehaviour
{
	public enum CharacterType
	{
		AICrate,
		Preview,
		Interactive
	}

    public bool IsGhost = false;

    /// <summary>
    /// Crate size in tiles along x, y and z. Its product is the volume, which fixes how many cells
    /// the crate covers after each tip.
    /// </summary>
    [SerializeField]
	protected Vector3 dimensions;

	protected Vector3 offset;
	/// <summary>
	/// Points from the crate's centre to its bottom face. GetOffset rewrites it for whatever
	/// footprint it was last given.
	/// </summary>
	private Vector3 downVec;

    [SerializeField]
	public float characterScale = 1;
	/// <summary>
	/// Passed as the last argument to each AudioManager.Play call here.
	/// </summary>
	public float audioModifier = 1;

	public int currentPosition;
	protected FieldManager fieldManager;

    [SerializeField]
	protected int crateType = 999;

	public int CrateType {
		get {
			return crateType;
		}
    set
    {
        crateType = value;
    }
  }

	public CharacterType characterType = CharacterType.Interactive;

	[SerializeField]
	private MeshFilter meshFilter;

	[SerializeField]
	private MeshRenderer meshRender;
	
	public SkinBundle currentSkinBundle;
	public Skin currentSkin;
    [HideInInspector]
    public float skinRotationSpeed = 3;

	/// <summary>
	/// LockInput sets it and the move, slide and jump paths clear it when they finish. A crate on a
	/// win tile keeps it set.
	/// </summary>
	public bool lockInteraction;
	public bool onWinTile;

    /// <summary>
    /// Grid cells the crate covers; x is the column and y the row. Moves assign a new list instead
    /// of editing this one.
    /// </summary>
    protected List<Vector2> position;
    private CoroutineWrapper skinCoroutine;
    private CoroutineQueue animationQueue;

    /// <summary>
    /// Initialize() recreates the position list, so the start cell can only be added after it runs.
    /// </summary>
    public virtual void Initialize (FieldManager fieldManager) {
        IsGhost = false;
        Initialize();
        position.Add(fieldManager.GetStartPosition());
        this.fieldManager = fieldManager;
    }


    /// <summary>
    /// The same setup with IsGhost set first, which skips the skin here and the tilt and slide
    /// sounds later.
    /// </summary>
    public void InitializeGhost(FieldManager fieldManager)
    {
        IsGhost = true;
        Initialize();
        position.Add(fieldManager.GetStartPosition());
        this.fieldManager = fieldManager;
    }

    public virtual void Initialize(){

		// Half extents; a crate spawns offset[currentPosition] above its start tile.
		offset = dimensions / 2.0f;
		position = new List<Vector2> ();

        if (!IsGhost)
        {
            SetSkin(SkinManager.instance.selectedSkinBundle);
        }

		// The list is still empty here, so the footprint counts as 1 by 1 and downVec points half
		// the whole volume down. For dimensions (1, 2, 1) that is 1 unit down.
		GetOffset (Directions.Up, position);

        onWinTile = false;
	}

    /// <summary>
    /// A null bundle changes nothing. The bundle with ID digitaldelivery starts a colour cycle
    /// unless one is still running; any other bundle stops a running cycle and leaves the colour
    /// where it stopped.
    /// </summary>
    public void SetSkin(SkinBundle skinBundle)
    {
        if (skinBundle != null)
        {
            currentSkinBundle = skinBundle;
            currentSkin = skinBundle.skins[crateType - 1];
            meshRender.material = currentSkin.material;
            meshFilter.mesh = currentSkin.mesh;

            if(currentSkinBundle.GetID() == "digitaldelivery")
            {
               if(skinCoroutine == null || skinCoroutine.coroutineDone)
                {
                    skinCoroutine = new CoroutineWrapper(SkinColorRotator(crateType - 1));
                }
            }
            else if(skinCoroutine != null && !skinCoroutine.coroutineDone)
            {
                skinCoroutine.Stop();
            }
        }
    }

    /// <summary>
    /// Fades red to blue, blue to green, then green to red, each over skinRotationSpeed seconds
    /// with SmoothStep easing. Clamping t to exactly 1 lets the t == 1 checks end each fade. A
    /// startColor above 2 starts green and runs the green-to-red fade first.
    /// </summary>
    IEnumerator SkinColorRotator(int startColor)
    {
        float t = 0;
        // Start colour is the one the first fade starts from: 0 red, 1 blue, anything else green.
        Color clr = startColor == 0 ? Color.red : (startColor == 1 ? Color.blue : Color.green);
        int curColor = startColor;

        while (true)
        {
            t += Time.deltaTime / skinRotationSpeed;
            if(t > 1)
            {
                t = 1;
            }

            float val = Interpolation.SmoothStep(t);

            if (curColor == 0)
            {
                clr.r = 1 - val;
                clr.b = val;
                if(t == 1)
                {
                    curColor = 1;
                    t = 0;
                }
            }
            else if (curColor == 1)
            {
                clr.b = 1 - val;
                clr.g = val;
                if (t == 1)
                {
                    curColor = 2;
                    t = 0;
                }
            }
            else
            {
                clr.g = 1 - val;
                clr.r = val;
                if (t == 1)
                {
                    curColor = 0;
                    t = 0;
                }
            }
            // Renderer.material gives this renderer its own material instance, so only this
            // crate's colour changes.
            meshRender.material.color = clr;
            
            yield return null;
        }
    }

	/// <summary>
	/// The animation routine comes from Skin.AnimationList at currentSkin.skinAnim. It is queued
	/// ahead of UnlockAfterJumpRoutine, which clears the lock set here.
	/// </summary>
	public void Jump()
	{
		LockInput();
        var queue = new CoroutineQueue(
            Skin.AnimationList[currentSkin.skinAnim](this),
            UnlockAfterJumpRoutine()
            );
        queue.Start();
	}

    protected IEnumerator UnlockAfterJumpRoutine()
    {
        UnlockInput();
        yield return null;
    }

	/// <summary>
	/// Input that arrives mid-tip, mid-slide or after a win is dropped, not queued.
	/// </summary>
	public virtual void Move(Directions direction)
	{
		if (!lockInteraction) {
			LockInput();

			StartCoroutine (PlayMove (direction));
		}
	}

	protected void LockInput()
	{
		lockInteraction = true;
	}

	protected void UnlockInput()
	{
		lockInteraction = false;
	}

	public Vector3 GetBottomPosition()
	{
		// Bottom centre of the crate in world space; downVec is taken again for the tiles the crate
		// covers now.
		GetOffset (Directions.Up, position);
		return transform.parent.TransformPoint (downVec + transform.localPosition);
	}

	protected IEnumerator PlayMove(Directions direction)
	{
		// The pivot has to come from the pre-tip footprint, and the GetOffset call also refreshes
		// downVec for that footprint.
		List<Vector2> oldPositions = position;
		
		// The pivot is the bottom edge on the side the crate tips toward, in the parent's local
		// space. The loop converts it to world space each frame.
		Vector3 rotationPoint = transform.localPosition + GetOffset (direction, oldPositions);
		Vector3 axis = GetRotationAxis (direction);

		List<Vector2> newPositions = CalcNewFields (dimensions, position, direction);

		// Every new cell must exist. If one does not, position stays unchanged and the jump
		// animation plays.
		if (CheckPositions (newPositions)) {
			position = newPositions;

			float t = 0.0001f;
			float speed = 300;

			float accumulatedRotation = 0;
			// Each frame turns 0.1·t²/90 degrees while t grows by 450·deltaTime, so the tip speeds
			// up. At 60 fps the steps run 0.0625, 0.25, 0.56 degrees and so on, and the total
			// reaches 90 in about 16 frames. The final step is cut so the total is exactly 90.
			while (accumulatedRotation < 90 || !gameObject.activeSelf) {

				yield return null;
				t += Time.deltaTime * speed * 1.5f;

				float rotationFactor = t * (t * 0.1f) / 90;

				accumulatedRotation += rotationFactor;

				if (accumulatedRotation > 90) {
					rotationFactor -= (accumulatedRotation - 90);
				}

				Vector3 updatedPoint = transform.parent.TransformPoint (rotationPoint);

				transform.RotateAround (updatedPoint, axis, rotationFactor);
			}

            if(!IsGhost){
                AudioManager.Play(currentSkin.tiltSound, null, 1, audioModifier);

                if (UnityEngine.Random.Range(0, 10) < 1 && currentSkinBundle.allowUniqueSoundOnTilt)
                {
                    AudioManager.Play(currentSkin.uniqueSound, null, 1, audioModifier);
                }
            }

            // Removes float drift: positions round to the nearest half unit and angles to
            // multiples of 90, so 1.4999 becomes 1.5 and 89.7 becomes 90.
            var snapPosition = new Vector3(
                Mathf.RoundToInt(transform.localPosition.x * 2) / 2f,
                Mathf.RoundToInt(transform.localPosition.y * 2) / 2f,
                Mathf.RoundToInt(transform.localPosition.z * 2) / 2f
            );

            transform.localPosition = snapPosition;
            transform.localEulerAngles = new Vector3(
                Mathf.RoundToInt(transform.localEulerAngles.x / 90) * 90,
                Mathf.RoundToInt(transform.localEulerAngles.y / 90) * 90,
                Mathf.RoundToInt(transform.localEulerAngles.z / 90) * 90
            );

            OnMove();

            // The checks run in order. A win needs every cell on a win tile, a slide needs every
            // cell on ice, and a switch needs just one cell. The win branch leaves input locked.
            if (CheckIfWon(position)) {
				onWinTile = true;
				CrateOnWinTile();
            }
			else if (OnIce (position)) {
				StartCoroutine (PlayIce (direction));
			}
			else if (OnSwitch(position))
			{
				fieldManager.OnSwitch();
				UnlockInput();
			}
			else {
				UnlockInput();
			}
		}
		else {
			UnlockInput();
			// Unlocking first lets Jump take the lock again for the length of its animation.
			Jump();
		}
	}

	public virtual void CrateOnWinTile()
	{
	}

	public virtual void OnMove()
	{
	}

    /// <summary>
    /// Shifts one cell at a time in the move direction while the shifted cells all exist and are
    /// all ice. The crate therefore stops on the last ice cells. Each step lerps over about an
    /// eighth of a second, then sets the exact end position.
    /// </summary>
    protected IEnumerator PlayIce(Directions direction)
    {
        float t = 0.0f;

        var result = CalcNewFields(dimensions, position, direction, true);

        if(!IsGhost){
            AudioManager.Play(currentSkin.iceSlide, null, 1, audioModifier);
        }

        while (CheckPositions(result) && OnIce(result) || !gameObject.activeSelf) {

			position = result;

			Vector3 initialPosition = transform.localPosition;

			t = 0;

			while ((t += Time.deltaTime * 8) <= 1) {
                transform.localPosition = Vector3.Lerp(initialPosition, initialPosition + GetTileStep(direction), t);
    
				yield return null;
            }

            transform.localPosition = initialPosition + GetTileStep(direction);
            result = CalcNewFields(dimensions, position, direction, true);
        }

        if(!IsGhost){
            AudioManager.Stop(currentSkin.iceSlide);
        }

        UnlockInput();
	}

    /// <summary>
    /// One tile of local movement that matches the slide shifts in CalcNewFields. Up lowers the row
    /// and moves toward -z; Left raises the column and moves toward +x.
    /// </summary>
    private Vector3 GetTileStep(Directions direction)
    {
        switch (direction)
        {
            case Directions.Up:
                return Vector3.back;
            case Directions.Down:
                return Vector3.forward;
            case Directions.Right:
                return Vector3.left;
            case Directions.Left:
                return Vector3.right;
            default:
                return Vector3.zero;

        }
    }

	private bool CheckPositions(List<Vector2> positions)
	{
		for (int i = 0; i < positions.Count; i++) {

			if (!fieldManager.HasField(positions[i])) {
				return false;
			}
		}

		return true;
	}

    /// <summary>
    /// Cells with no field are skipped, which is why callers check existence with CheckPositions
    /// first.
    /// </summary>
    private bool OnIce(List<Vector2> positions)
    {
		foreach (Vector2 fieldPos in positions) {
			Field field = fieldManager.GetField (fieldPos);

			if (field != null) {
				if (field.type != FieldType.Ice) {
                    return false;
                }
			}
		}
        return true;
    }

	public bool OnSwitch(List<Vector2> positions)
	{
		foreach (Vector2 fieldPos in positions)
		{
			Field field = fieldManager.GetField(fieldPos);

			if (field != null)
			{
				if (field.type == FieldType.Switch)
				{
					return true;
				}
			}
		}
		return false;
	}

    private bool CheckIfWon(List<Vector2> positions)
    {
        for (int i = 0; i < positions.Count; i++) {
			if (!fieldManager.HasWon (positions [i])) {
				return false;
			}
		}

        return true;
    }

	/// <summary>
	/// Returns the tip pivot relative to the centre: half the footprint depth or width toward the
	/// move side, plus downVec, which this call updates. For a 1 by 2 footprint tipping Up at
	/// height 1, the pivot is 1 back and 0.5 down.
	/// </summary>
	private Vector3 GetOffset(Directions direction, List<Vector2> _OccupiedFields)
	{
		int[] footprint = GetXZConstants (_OccupiedFields);
		float yOffset = GetYvalue (dimensions, footprint[0], footprint[1]);

		downVec = Vector3.down * 0.5f * yOffset;

		switch (direction) {
		case Directions.Up:
			return Vector3.back * 0.5f * footprint[1] + downVec;
		case Directions.Down:
			return Vector3.forward * 0.5f * footprint[1] + downVec;
		case Directions.Right:
			return Vector3.left * 0.5f * footprint[0] + downVec;
		case Directions.Left:
			return Vector3.right * 0.5f * footprint[0] + downVec;
		default:
			return Vector3.zero;
		}
	}

	private Vector3 GetRotationAxis(Directions direction)
	{
		switch (direction) {
		case Directions.Up:
			return Vector3.left;
		case Directions.Down:
			return Vector3.right;
		case Directions.Right:
			return Vector3.forward;
		case Directions.Left:
			return Vector3.back;
		default:
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Width and depth in cells, each computed as max minus min plus 1. An empty list gives 1 by 1.
	/// </summary>
	public int[] GetXZConstants(List<Vector2> _fieldsOccupied)
	{
		int[] xzValues = new int[2];

		int[] minMaxXZValues = GetMinMaxXZ (_fieldsOccupied);

		int minX = 0, maxX = 0, minZ = 0, maxZ = 0;

		if (minMaxXZValues.Length != 0) {
			minX = minMaxXZValues [0];
			maxX = minMaxXZValues [1];
			minZ = minMaxXZValues [2];
			maxZ = minMaxXZValues [3];
		}

		xzValues [0] = maxX - minX + 1;
		xzValues [1] = maxZ - minZ + 1;

		return xzValues;
	}

	/// <summary>
	/// Returns minX, maxX, minZ and maxZ, seeded from the first cell. The else-if is enough because
	/// a value at or below the minimum cannot also exceed the maximum. An empty list gives all
	/// zeros.
	/// </summary>
	public int[] GetMinMaxXZ(List<Vector2> _fieldsOccupied)
	{
		int[] minMaxXZValues = new int[4];

		int minX = 0, maxX = 0, minZ = 0, maxZ = 0;

		if (_fieldsOccupied.Count != 0) {
			minX = (int)_fieldsOccupied [0].x;
			maxX = (int)_fieldsOccupied [0].x;
			minZ = (int)_fieldsOccupied [0].y;
			maxZ = (int)_fieldsOccupied [0].y;
		}

		for (int i = 0; i < _fieldsOccupied.Count; i++) {
			if (_fieldsOccupied [i].x <= minX) {
				minX = (int)_fieldsOccupied [i].x;
			} else if (_fieldsOccupied [i].x >= maxX) {
				maxX = (int)_fieldsOccupied [i].x;
			}

			if (_fieldsOccupied [i].y <= minZ) {
				minZ = (int)_fieldsOccupied [i].y;
			} else if (_fieldsOccupied [i].y >= maxZ) {
				maxZ = (int)_fieldsOccupied [i].y;
			}
		}

		minMaxXZValues [0] = minX;
		minMaxXZValues [1] = maxX;
		minMaxXZValues [2] = minZ;
		minMaxXZValues [3] = maxZ;

		return minMaxXZValues;
	}

	/// <summary>
	/// Returns the height in cells: the volume divided by footprint width and depth, in integer
	/// division. Dimensions (1, 2, 1) on a 2 by 1 footprint give 2 / 2 / 1 = 1. A zero width or
	/// depth prints a message and returns 0.
	/// </summary>
	public int GetYvalue(Vector3 _dimensions, int _xConstant, int _zConstant)
	{
		int yValue = 0;
		int volume = (int)(_dimensions.x * _dimensions.y * _dimensions.z);

		if (_xConstant != 0 && _zConstant != 0) {
			yValue = volume / _xConstant / _zConstant;
		} else {
			print ("Devided by zero");
		}

		return yValue;
	}

	private List<Vector2> AddToList(List<Vector2> list, Vector2 add)
	{
		List<Vector2> returnList = new List<Vector2> ();
		for (int i = 0; i < list.Count; i++) {
			returnList.Add (list [i] + add);
		}
		return returnList;
	}

	/// <summary>
	/// A tip keeps the leading row or column and lays the crate's height out beyond it, yValue
	/// cells deep. For dimensions (1, 2, 1) standing on (3, 4), tipping Up gives (3, 3) and (3, 2).
	/// Tipping Up again keeps (3, 2), the row at minZ, and gives (3, 1).
	/// </summary>
	public List<Vector2> CalcNewFields(Vector3 _dimensions, List<Vector2> _fieldsOccupied, Directions _inputDirection, bool _slide = false)
	{
		List<Vector2> nextFields = new List<Vector2> ();

		// A slide shifts every cell by one: Up and Right subtract from y and x, while Down and
		// Left add to them, matching GetTileStep.
		if (_slide) {
			switch (_inputDirection) {
			case Directions.Up:
				return AddToList (_fieldsOccupied, -Vector2.up);
			case Directions.Down:
				return AddToList (_fieldsOccupied, Vector2.up);
			case Directions.Left:
				return AddToList (_fieldsOccupied, Vector2.right);
			case Directions.Right:
				return AddToList (_fieldsOccupied, -Vector2.right);
			}
		}

		int xConstant = 0, zConstant = 0;

		int[] minMaxXZValues = GetMinMaxXZ (_fieldsOccupied);

		int minX = 0, maxX = 0, minZ = 0, maxZ = 0;

		if (minMaxXZValues.Length != 0) {
			minX = minMaxXZValues [0];
			maxX = minMaxXZValues [1];
			minZ = minMaxXZValues [2];
			maxZ = minMaxXZValues [3];
		}

		xConstant = maxX - minX + 1;
		zConstant = maxZ - minZ + 1;

		int rotationsType = 1;

		if (_dimensions.x == _dimensions.y) {
			rotationsType++;
		}
		if (_dimensions.x == _dimensions.z) {
			rotationsType++;
		}
		if (_dimensions.y == _dimensions.z) {
			rotationsType++;
		}
		if (rotationsType > 3) {
			rotationsType = 3;
		}

		int yValue = GetYvalue (_dimensions, xConstant, zConstant);

		if (_inputDirection == Directions.Up) {
			// The leading row of a rectangular footprint holds xConstant cells, which sets the
			// size of this array.
			int[] fieldsToMoveUp = new int[xConstant];

			int j = 0;
			for (int i = 0; i < _fieldsOccupied.Count; i++) {
				if (_fieldsOccupied [i].y == minZ) {
					fieldsToMoveUp [j++] = i;
				}
			}

			// k steps outward, so the new rows run from minZ - 1 down to minZ - yValue.
			for (int k = 0; k < yValue; k++) {
				for (int i = 0; i < fieldsToMoveUp.Length; i++) {
					nextFields.Add (new Vector2 (_fieldsOccupied[fieldsToMoveUp[i]].x, _fieldsOccupied[fieldsToMoveUp[i]].y - 1 - k));
				}
			}
		} else if (_inputDirection == Directions.Down) {
			int[] fieldsToMoveDown = new int[xConstant];

			int j = 0;
			for (int i = 0; i < _fieldsOccupied.Count; i++) {
				if (_fieldsOccupied [i].y == maxZ) {
					fieldsToMoveDown [j++] = i;
				}
			}

			for (int k = 0; k < yValue; k++) {
				for (int i = 0; i < fieldsToMoveDown.Length; i++) {
					nextFields.Add (new Vector2 (_fieldsOccupied[fieldsToMoveDown[i]].x, _fieldsOccupied[fieldsToMoveDown[i]].y + 1 + k));
				}
			}
		} else if (_inputDirection == Directions.Right) {
			int[] fieldsToMoveRight = new int[zConstant];

			int j = 0;
			for (int i = 0; i < _fieldsOccupied.Count; i++) {
				if (_fieldsOccupied [i].x == minX) {
					fieldsToMoveRight [j++] = i;
				}
			}

			for (int k = 0; k < yValue; k++) {
				for (int i = 0; i < fieldsToMoveRight.Length; i++) {
					nextFields.Add (new Vector2 (_fieldsOccupied[fieldsToMoveRight[i]].x - 1 - k, _fieldsOccupied[fieldsToMoveRight[i]].y));
				}
			}
		} else if (_inputDirection == Directions.Left) {
			int[] fieldsToMoveLeft = new int[zConstant];

			int j = 0;
			for (int i = 0; i < _fieldsOccupied.Count; i++) {
				if (_fieldsOccupied [i].x == maxX) {
					fieldsToMoveLeft [j++] = i;
				}
			}

			for (int k = 0; k < yValue; k++) {
				for (int i = 0; i < fieldsToMoveLeft.Length; i++) {
					nextFields.Add (new Vector2 (_fieldsOccupied[fieldsToMoveLeft[i]].x + 1 + k, _fieldsOccupied[fieldsToMoveLeft[i]].y));
				}
			}
		} else {
			Debug.Log ("Nothing was chosen in CalcNewFields");
		}

		return nextFields;
	}

    /// <summary>
    /// The intro rises 2 units into endPosition over 0.7 s with input locked. The outro sinks 2
    /// units over 0.3 s and then deactivates the object. Both step on fixed updates and ease with
    /// IntroInterpolator.
    /// </summary>
    protected IEnumerator IntroOutro(bool isIntro, Vector3 endPosition)
    {
        // if is intro lock input
        if (isIntro)
        {
            LockInput();
        }

        // get vars
        float t = 0.0f;
        var position = endPosition;
        float depth = 2.0f;
        float to = 0.0f;
        float from = 0.0f;
        float duration;

        if (isIntro)
        {
            to = position.y;
            from = position.y - depth;
            transform.position = new Vector3(position.x, from, position.z);
            duration = 0.7f;
        }
        else
        {
            duration = 0.3f;
            to = position.y - depth;
            from = position.y;
        }

        // set timer to fractionally work out of the range nessesairy to show effect
        t = 0.0001f;

        while (t <= duration)
        {
            position.y = Mathf.Lerp(from, to, IntroInterpolator(t / duration));

            transform.position = position;

            yield return new WaitForFixedUpdate();

            t += Time.fixedDeltaTime;
        }

        // if intro unlock input
        if (isIntro)
        {
            // The loop ends once t passes duration, so its last eased height can fall short of the
            // target; only the intro snaps to it.
            position.y = to;

            transform.position = position;

            UnlockInput();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Drops the crate from 15 units above with height following t² clamped to 1, so it lands after
	/// one second; at t = 0.5 it is 11.25 units above. The Master lock keyed IntroFly is held for
	/// the whole fall.
	/// </summary>
	protected IEnumerator IntroFly(Vector3 endPosition)
	{
		Master.LockInteraction ("IntroFly");

		LockInput();

		// get vars
		float t = 0.0f;
		var position = endPosition;
		float to = position.y;
		float from = to + 15;
		transform.position = new Vector3(position.x, from, position.z);

		while((endPosition - transform.position).magnitude >= 0.01f)
		{
			t += Time.deltaTime;
			position.y = Mathf.Lerp(from, to, Mathf.Clamp01(t*t));

			transform.position = position;

			yield return null;

		}

		position.y = to;

		transform.position = position;

		UnlockInput();

		Master.UnlockInteraction ("IntroFly");
	}



	/// <summary>
	/// The level editor flies the crate up; every other stage sinks it from where it is now.
	/// </summary>
	public void PlayOutro()
	{
		if (Master.Stage == Stage.LevelEditor) {
			StartCoroutine(OutroFly());

		} else {
			StartCoroutine(IntroOutro(false, transform.position));
		}
	}


	/// <summary>
	/// Rises 15 units over one second with t² easing while holding the OutroFly lock, then
	/// deactivates the object.
	/// </summary>
	protected IEnumerator OutroFly()
	{
		LockInput();

		Master.LockInteraction ("OutroFly");
		// get vars
		float t = 0.0f;
		var position = transform.position;
		float from = position.y;
		float to = position.y + 15;


		while ((t += Time.deltaTime) <= 1)
		{
			position.y = Mathf.Lerp(from, to, t*t);

			transform.position = position;

			yield return null;
		}

		UnlockInput();

		Master.UnlockInteraction ("OutroFly");

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Smoothstep 3x² − 2x³ gives 0, 0.5 and 1 at x = 0, 0.5 and 1, with zero slope at both ends.
	/// </summary>
	private float IntroInterpolator(float x)
    {
        return (x * x) * (3 - 2 * x);
    }
}
