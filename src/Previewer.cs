using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the player from stage to stage: the stage left slides out of view while the stage entered slides in,
/// and both get their IStage calls on the way.
/// </summary>
public class Previewer : Singleton<Previewer>
{
    public delegate void OnStageChangedHandler(Stage fromStage, Stage toStage);
    public event OnStageChangedHandler OnStageChangedStarted;
    public event OnStageChangedHandler OnStageChanged;

    [SerializeField]
    private float transitionTime = 0.8f;
    /// <summary>
    /// How far out of view a stage waits.
    /// </summary>
    [SerializeField]
    private float stageDistance = 40f;

    private Stage targetStage = Stage.Nothing;
    private bool moving;

    /// <summary>
    /// Slides the stage in from below, or from above when reverse is set.
    /// </summary>
    public void GoToStageVertical(Stage stage, bool reverse = false)
    {
        GoToStage(stage, (reverse ? Vector3.back : Vector3.forward) * stageDistance);
    }

    /// <summary>
    /// Slides the stage in from the side.
    /// </summary>
    public void GoToStageHorizontal(Stage stage)
    {
        GoToStage(stage, Vector3.left * stageDistance);
    }

    /// <summary>
    /// A request for the stage the player is in or moving to, or one made while moving, is ignored.
    /// </summary>
    private void GoToStage(Stage stage, Vector3 offset)
    {
        if (stage == targetStage || moving)
            return;
        targetStage = stage;
        moving = true;
        StartCoroutine(Transition(Master.Stage, stage, offset));
    }

    private IEnumerator Transition(Stage fromStage, Stage toStage, Vector3 offset)
    {
        IStage from = GetIStage(fromStage);
        IStage to = GetIStage(toStage);
        Master.LockInteraction("Previewer");
        if (OnStageChangedStarted != null)
            OnStageChangedStarted(fromStage, toStage);

        if (from != null)
            from.PreTransition(fromStage, toStage, false);
        to.PreTransition(fromStage, toStage, true);
        Transform fromTransform = from != null ? from.GetStageTransform() : null;
        Transform toTransform = to.GetStageTransform();
        toTransform.gameObject.SetActive(true);
        toTransform.position = -offset;
        if (from != null)
            from.StartTransition(fromStage, toStage, false);
        to.StartTransition(fromStage, toStage, true);

        float t = 0;
        bool midReached = false;
        while (t < 1)
        {
            yield return null;
            t = Mathf.Clamp01(t + Time.deltaTime / transitionTime);
            float smoothT = Master.SmoothStep(t);
            toTransform.position = Vector3.Lerp(-offset, Vector3.zero, smoothT);
            if (fromTransform != null)
                fromTransform.position = Vector3.Lerp(Vector3.zero, offset, smoothT);

            // Halfway the stage counts as entered: the stage left tears down, the stage entered builds up.
            if (!midReached && t >= 0.5f)
            {
                midReached = true;
                Master.Stage = toStage;
                if (from != null)
                    from.MidTransition(fromStage, toStage, false);
                to.MidTransition(fromStage, toStage, true);
            }
        }

        if (from != null)
            from.EndTransition(fromStage, toStage, false);
        to.EndTransition(fromStage, toStage, true);
        moving = false;
        Master.UnlockInteraction("Previewer");
        if (OnStageChanged != null)
            OnStageChanged(fromStage, toStage);
    }

    private IStage GetIStage(Stage stage)
    {
        switch (stage)
        {
            case Stage.Menu: return MainMenu.instance;
            case Stage.Level: return LevelManager.instance;
            case Stage.LevelEditor: return LevelEditor.instance;
            case Stage.LevelSelection: return LevelSelection.instance;
            case Stage.SkinShop: return SkinPreviewer.instance;
            case Stage.Search: return Numpad.instance;
            default: return null;
        }
    }
}
