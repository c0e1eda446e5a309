/*
 * Animates the title on the main menu. Initialize records the mask's size and position and starts
 * a five-second reveal that widens the mask from zero. The startup sound plays alongside it and
 * chains into music, then a music loop. Later stage changes slide the title up and away for Level
 * and LevelEditor, and back down otherwise. Initialize must run before such a slide, since both
 * routines use the values it records.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TitleHolder : Singleton<TitleHolder> {

    public static TitleHolder instance;

    // References
    [SerializeField]
    private GameObject mask;
    [SerializeField]
    private GameObject titleImg;
    private RectTransform maskTransform;

    // Anchor Positions 
    private Vector2 originalSize;
    private Vector2 originalPosition;
    private Vector2 endPosition;
    /// <summary>
    /// The first StageChange call only clears this flag, so the stage change during startup moves
    /// nothing.
    /// </summary>
    private bool isFirstRun = true;

    // State Managers
    private bool ShowRoutineRunning;
    /// <summary>
    /// Holds the last requested direction, so repeated stage changes in the same direction start no
    /// second slide.
    /// </summary>
    private bool isCurrentStateHiding;

    // Variables
    private float showRoutineSpeed = 0.9f;

    // Use this for initialization
    public void Awake () {
        instance = this;
        Previewer.instance.OnStageChanged += StageChange;
    }

    public void StageChange(Stage fromStage, Stage toStage)
    {
        if (!isFirstRun)
        {
            if (toStage == Stage.Level || toStage == Stage.LevelEditor)
            {
                if (!isCurrentStateHiding)
                {
                    StartCoroutine(TitleDisplayRoutine(true));
                }
            }
            else
            {
                if (isCurrentStateHiding)
                {
                    // Reactivated before starting the slide, because Unity cannot start a
                    // coroutine on an inactive object.
                    gameObject.SetActive(true);
                    StartCoroutine(TitleDisplayRoutine(false));
                }
            }
        }
        if(isFirstRun)
        {
            isFirstRun = false;
        }
    }

    /// <summary>
    /// Display Title on Main Menu
    /// </summary>
    public void Initialize()
    {
        maskTransform = mask.GetComponent<RectTransform>();
        originalSize = maskTransform.sizeDelta;
        originalPosition = maskTransform.anchoredPosition;
        endPosition = originalPosition;
        // The hidden position is 200 units above the original; for example, y -50 becomes 150.
        endPosition.y += (200);
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        float t = 0;
        ShowRoutineRunning = true;
        maskTransform.sizeDelta = new Vector2(0, originalSize.y);
        Vector2 currentSize = maskTransform.sizeDelta;
        maskTransform.anchoredPosition = originalPosition;
        AudioManager.Play(AudioType.Startup, PlayMusicStart, 1, 1);

        float showTimer = 5;

        while (t < showTimer)
        {
            // Width eases from 0 to the original by SmoothStep of the elapsed fraction; at t 2.5
            // of 5, the input is 0.5.
            maskTransform.sizeDelta = Vector2.Lerp(currentSize, originalSize, Master.SmoothStep(t / showTimer));
            yield return new WaitForFixedUpdate();
            t += Time.fixedDeltaTime;
        }

        // Once revealed, the mask and its image are turned off so the title is drawn unclipped.
        mask.GetComponent<Mask>().enabled = false;
        mask.GetComponent<Image>().enabled = false;
        maskTransform.sizeDelta = originalSize;
        ShowRoutineRunning = false;
    }

    /// <summary>
    /// Hides or show Top Text
    /// </summary>
    IEnumerator TitleDisplayRoutine(bool isHiding = true,float hideTimer = 1)
    {
        float t = 0.0001f;
        // Set at the start, so a stage change during this slide starts the opposite one.
        isCurrentStateHiding = isHiding;
        Vector2 from;
        Vector2 to;
        if (isHiding)
        {
            from = originalPosition;
            to = endPosition;
        }
        else
        {
            maskTransform.anchoredPosition = endPosition;
            from = endPosition;
            to = originalPosition;
        }
        yield return null;
        while (t < hideTimer)
        {
            // from is overwritten each step, so every step covers an eased fraction of the
            // remaining distance, not of the whole path.
            from = Vector2.Lerp(from, to, Master.SmoothStep(t / hideTimer));
            maskTransform.anchoredPosition = from;
            yield return new WaitForFixedUpdate();
            t += Time.fixedDeltaTime;
        }
        // A show started during this hide keeps the title active.
        if (isCurrentStateHiding)
        {
            gameObject.SetActive(false);
        }
    }

    // ##################################
    // ####### Audio Management ##########
    // ##################################

    
    private void PlayMusicStart()
    {
        AudioManager.Play(AudioType.Music, PlayMusicLoop, 1, 1);
    }

    private void PlayMusicLoop()
    {
        AudioManager.Play(AudioType.MusicLoop);
    }
}
