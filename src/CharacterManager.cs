/*
 * Routes player input to the current crate and drives its spawn and restart cycle. Touch swipes
 * from TouchHandler and held WASD or arrow keys both end in Move, which passes a direction to the
 * registered InteractiveCharacter. ReInitialize takes a crate from the object pool by level size
 * and initializes it, and the crate then registers itself through SetCharacter. Restart chains two
 * Snow events: the first removes the crate and reverts the field, and the later one spawns a fresh
 * crate. The move counter raises MoveEvent each time it is assigned.
 */
using System;
using IXVELIX.Debugging;
using IXVELIX.ObjectPooling;
using IXVELIX.Touching;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Handles the character
/// </summary>
public class CharacterManager : Singleton<CharacterManager>
{
    // The delegate used for the two events this class can trigger (character hitting win tile, character dying)
    public delegate void OnCharacterEndHandler();

    public delegate void OnEndTileHandler();

    /// <summary>
    /// Set by SetCharacter when a pooled crate is initialized; every input path checks it for null
    /// before use.
    /// </summary>
    public InteractiveCharacter character;

    /// <summary>
    /// Created once in Awake and handed to each spawned crate, so every respawn shares one field
    /// state, which KillCharacter reverts.
    /// </summary>
    public FieldManager fieldManager;

    private int _moves;

    // Reference point for the character control
    private Vector2 referencePoint;
    /// <summary>
    /// True from the first SwipeAndHold callback of a touch until OnRelease, so each gesture takes
    /// its reference from its own start position exactly once.
    /// </summary>
    private bool isReferencePointSet;

    // Determines if we want to show lines in the scene view in order to tweak control settings
    private bool enableDebug;

    /// <summary>
    /// This is the angle at which we break up the left/right and the up/down of the character movement by.
    /// </summary>
    private float angleOfInteraction = 44.5f;

    /// <summary>
    /// This allows us to rotate the line by which we break up the left/right and up/down of the character movement.
    /// </summary>
    private float fieldRotation = 12.5f;

    /// <summary>
    /// Beyond this swipe distance the reference point is pulled towards the current touch position
    /// </summary>
    private float distanceThreshold = 100f;

    /// <summary>
    /// How far you should move before you can interact with the character
    /// </summary>
    private float lockInteractionDistance = 10f;

    public event OnMoveEvent MoveEvent;

    public event OnCharacterEndHandler OnCharacterEnd;
    public event OnCharacterEndHandler OnEndTile;

    public int moves
    {
        get => _moves;
        set
        {
            // MoveEvent is raised on every assignment, including resets to 0, so listeners see
            // each change; the null check covers the case with no subscribers.
            _moves = value;
            if (MoveEvent != null) MoveEvent(_moves);
        }
    }

    public delegate void OnMoveEvent(int moves);

    /// <summary>
    /// Subscribes before any level exists, and Initialize then runs on each LevelManager
    /// initialization. LockInput is null-guarded, so calling it before a crate is registered does
    /// nothing.
    /// </summary>
    private void Awake()
    {
        LockInput();
        LevelManager.instance.InitializedEvent += Initialize;
        fieldManager = new FieldManager(false);

        TouchHandler.instance.Subscribe(TouchPatterns.SwipeAndHold, OnSwipeAndHold);
        TouchHandler.instance.Subscribe(TouchPatterns.LetGo, OnRelease);
    }

    public void Initialize()
    {
        ReInitialize();
    }

    /// <summary>
    /// A non-null cube overrides the current level number; its sign is ignored, so -2 and 2 pick
    /// the same prefab. Any value other than 1, 2 or 3 spawns nothing but still resets the
    /// move count.
    /// </summary>
    public void ReInitialize(int? cube = null)
    {
        // A value in cube takes precedence over the current level whenever it is present,
        // including 0.
        var level = cube ?? LevelManager.instance.level;

        GameObject crate = null;

        if (level == (int) LevelSelector.SelectedLevel.Crate_1x1x1
            || level == -(int) LevelSelector.SelectedLevel.Crate_1x1x1)
        {
            crate = ObjectPooling.Get(MDObjectPooling.Small);
        }
        else if (level == (int) LevelSelector.SelectedLevel.Crate_2x1x1
                 || level == -(int) LevelSelector.SelectedLevel.Crate_2x1x1)
        {
            crate = ObjectPooling.Get(MDObjectPooling.Medium);
        }
        else if (level == (int) LevelSelector.SelectedLevel.Crate_3x1x1
                 || level == -(int) LevelSelector.SelectedLevel.Crate_3x1x1)
        {
            crate = ObjectPooling.Get(MDObjectPooling.Large);
        }

        if (crate != null)
        {
            crate.SetActive(true);
            // Initialize also registers the crate through SetCharacter; the rotation is reset
            // afterwards, so a crate taken again from the pool starts upright.
            crate.GetComponent<InteractiveCharacter>().Initialize(fieldManager);
            crate.transform.rotation = Quaternion.identity;
        }

        moves = 0;
    }

    public void LockInput()
    {
        if (character != null) character.lockInteraction = true;
    }

    public void UnLockInput()
    {
        if (character != null) character.lockInteraction = false;
    }

    public void KillCharacter(float outroTime = 1)
    {
        // Skipped for a missing or inactive crate; otherwise the field state is reverted before
        // the outro starts.
        if (character != null && character.gameObject.activeSelf)
        {
            fieldManager.RevertLevel();

            character.PlayOutro();
        }
    }

    public void RemoveFields()
    {
        // One-shot handler: it unsubscribes itself first, so a later SnowEventLate does not
        // destroy the fields again.
        Snow.instance.SnowEventLate -= RemoveFields;

        instance.fieldManager.DestroyFields();
        KillCharacter();
    }

    /// <summary>
    /// First step of the restart: input is locked while the snow plays, and RestartCharacter runs
    /// on SnowEvent. Removing the handler before adding it keeps a single subscription even if
    /// Restart is called twice.
    /// </summary>
    public void Restart()
    {
        LockInput();
        Snow.instance.SnowEvent -= RestartCharacter;
        Snow.instance.SnowEvent += RestartCharacter;
        Snow.instance.Play(1f, 1f);
    }

    /// <summary>
    /// Second step, run on SnowEvent: zeroes the moves, removes the current crate, then unhooks
    /// itself and schedules SpawnCharacter on SnowEventLate with the same remove-then-add guard.
    /// </summary>
    public void RestartCharacter()
    {
        moves = 0;

        KillCharacter(0.5f);

        Snow.instance.SnowEvent -= RestartCharacter;
        Snow.instance.SnowEventLate -= SpawnCharacter;
        Snow.instance.SnowEventLate += SpawnCharacter;
    }

    /// <summary>
    /// Last step: unhooks itself so that later snow events do not spawn again, then builds a new
    /// crate through ReInitialize.
    /// </summary>
    public void SpawnCharacter()
    {
        Snow.instance.SnowEventLate -= SpawnCharacter;
        ReInitialize();
    }

    /// <summary>
    /// Runs repeatedly while a touch is held, and each call past the dead zone issues a Move, so a
    /// held swipe keeps sending directions.
    /// </summary>
    public void OnSwipeAndHold(TouchData touchData)
    {
        if (!isReferencePointSet)
        {
            referencePoint = touchData.StartPosition;
            isReferencePointSet = true;
        }

        // A swipe shorter than lockInteractionDistance (10 px) moves nothing, which gives a dead
        // zone around the reference.
        var deltaMagnitude = (touchData.LastPosition - referencePoint).magnitude;

        if (deltaMagnitude > lockInteractionDistance)
        {
            if (deltaMagnitude > distanceThreshold)
            {
                // Pulls the reference 10% of the way toward the finger, so after a long drag it
                // trails the finger and a reversal needs less travel. Example: reference (0,0) and
                // finger (0,200) give a distance of 200 > 100, so the reference becomes (0,20) and
                // the delta becomes (0,180).
                referencePoint = (touchData.LastPosition - referencePoint) * 0.1f + referencePoint;
            }

            var deltaVec = (Vector3) (touchData.LastPosition - referencePoint);
            // Shifted by 90 degrees due to x y
            var inputAngle = Mathf.Atan2(deltaVec.x, deltaVec.y) * Mathf.Rad2Deg;

            // Atan2(x, y) measures from straight up, positive to the right. With 44.5 and 12.5, Up
            // is -57 to 32 degrees, Down is above 123 or below -148, Right is 32 to 123 and Left
            // is -148 to -57, so the vertical sectors are tilted 12.5 degrees to the left.
            // Example: a swipe of (100,100) gives 45 degrees, which is Right; (-100,100) gives
            // -45, which is Up.
            if (-angleOfInteraction - fieldRotation < inputAngle && inputAngle < angleOfInteraction - fieldRotation)
            {
                Move(Directions.Up);
            }
            else if (-180 + angleOfInteraction - fieldRotation > inputAngle
                     || inputAngle > 180 - angleOfInteraction - fieldRotation)
            {
                Move(Directions.Down);
            }
            else if (inputAngle >= 0)
            {
                Move(Directions.Right);
            }
            else
            {
                Move(Directions.Left);
            }
        }

        // Draws the swipe and the sector bounds in world space through Camera.main, as a visual
        // aid for tuning the angles above.
        if (enableDebug)
        {
            // Get the positions in worldspace
            var worldSpaceRefPos = Camera.main.ScreenToWorldPoint(referencePoint);
            var worldSpaceCurrPos = Camera.main.ScreenToWorldPoint(touchData.LastPosition);

            // Get the swipe vector
            var deltaWorldXY = worldSpaceCurrPos - worldSpaceRefPos;

            // Get all of the bounds for how swipe angle works
            var upLeftRotation =
                Quaternion.AngleAxis(angleOfInteraction, Camera.main.transform.forward);
            var upRightRotation =
                Quaternion.AngleAxis(-angleOfInteraction, Camera.main.transform.forward);
            var leftDownRotation =
                Quaternion.AngleAxis(90 - angleOfInteraction, Camera.main.transform
                    .forward);
            var leftUpRotation =
                Quaternion.AngleAxis(90 + angleOfInteraction, Camera.main.transform
                    .forward);
            var rightDownRotation =
                Quaternion.AngleAxis(-90 - angleOfInteraction, Camera.main.transform
                    .forward);
            var rightUpRotation =
                Quaternion.AngleAxis(-90 + angleOfInteraction, Camera.main.transform
                    .forward);
            var downLeftRotation =
                Quaternion.AngleAxis(180 - angleOfInteraction, Camera.main.transform
                    .forward);
            var downRightRotation =
                Quaternion.AngleAxis(180 + angleOfInteraction, Camera.main.transform
                    .forward);
            var upwardVector = Camera.main.transform.up * 5;
            var downwardVector = -Camera.main.transform.up * 5;


            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.black, "upwardVector", worldSpaceRefPos,
                worldSpaceCurrPos);
            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.blue, "deltaVec", worldSpaceRefPos,
                worldSpaceRefPos + deltaWorldXY);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "UpLeftBound", worldSpaceRefPos,
                worldSpaceRefPos + upLeftRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "UpRightBound", worldSpaceRefPos,
                worldSpaceRefPos + upRightRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "LeftBotBound", worldSpaceRefPos,
                worldSpaceRefPos + leftDownRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "LeftUpBound", worldSpaceRefPos,
                worldSpaceRefPos + leftUpRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "RightBotBound", worldSpaceRefPos,
                worldSpaceRefPos + rightDownRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "RightsUpBound", worldSpaceRefPos,
                worldSpaceRefPos + rightUpRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "BotLeftBound", worldSpaceRefPos,
                worldSpaceRefPos + downLeftRotation * upwardVector);

            LineDebugger.DrawLine(Camera.main, true, 0.05f, Color.cyan, "BotRightsBound", worldSpaceRefPos,
                worldSpaceRefPos + downRightRotation * upwardVector);
        }
    }

    public void OnRelease(TouchData touchData)
    {
        // Clears the flag so the next touch takes its own start position as the reference.
        isReferencePointSet = false;
    }

    /// <summary>
    /// Single gate for every input source: it ignores the call while Master reports locked, when no
    /// crate is registered, or when the crate's object is inactive.
    /// </summary>
    public void Move(Directions dir)
    {
        if (Master.IsLocked()) return;
        if (character == null) return;

        if (character.gameObject.activeSelf)
        {
            character.Move(dir);
        }
    }

    public void SetCharacter(InteractiveCharacter character)
    {
        this.character = character;
    }

    /// <summary>
    /// Keys are polled each frame while held, giving at most one direction per frame with priority
    /// Up, Down, Left, Right.
    /// </summary>
    private void Update()
    {
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            Move(Directions.Up);
        }
        else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            Move(Directions.Down);
        }
        else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            Move(Directions.Left);
        }
        else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            Move(Directions.Right);
        }
    }
}
