/*
 * Text label that is hidden on Awake and shown only while Previewer switches to the LevelEditor
 * stage; SetText replaces its content. Awake needs Previewer.instance already set, since it
 * subscribes there.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileCountText : MonoBehaviour {

    public static TileCountText instance;
    private Text txt;

    private void Awake()
    {
        txt = GetComponent<Text>();
        instance = this;
        Hide();
        Previewer.instance.OnStageChanged += StageChanged;
    }

    public void StageChanged(Stage fromStage, Stage toStage)
    {
        if (toStage == Stage.LevelEditor)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void SetText(string text)
    {
        txt.text = text;
    }

    public void Show()
    {
        txt.enabled = true;
    }

    public void Hide()
    {
        txt.enabled = false;
    }
}
