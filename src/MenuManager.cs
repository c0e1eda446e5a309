using UnityEngine;
using IXVELIX.Touching;

/// <summary>
/// The signs over the stages, the settings button and the restart button. A stage shows its signs once it is
/// entered; every sign is hidden when the stage changes.
/// </summary>
public class MenuManager : Singleton<MenuManager>
{
    public enum SignType {Menu, Play, Stop, Upload, Skip, Hint, Skins, Levels, no_ads}

    /// <summary>
    /// One sign per SignType, in the order of the enum.
    /// </summary>
    [SerializeField]
    private GameObject[] signs;
    [SerializeField]
    private GameObject settingsButton;
    [SerializeField]
    private GameObject restartButton;

    private void Awake()
    {
        HideAllSigns(Stage.Nothing, Stage.Nothing);
        TouchHandler.instance.Subscribe(TouchPatterns.Tap, OnTap);
        Previewer.instance.OnStageChangedStarted += HideAllSigns;
        Previewer.instance.OnStageChanged += StageChanged;
    }

    /// <summary>
    /// The sign keeps its place in the scene; position -1 is the only one the stages use.
    /// </summary>
    public void ShowSign(SignType type, int position = -1)
    {
        signs[(int)type].SetActive(true);
    }

    public void HideSign(SignType type)
    {
        signs[(int)type].SetActive(false);
    }

    private void HideAllSigns(Stage fromStage, Stage toStage)
    {
        for (int i = 0; i < signs.Length; i++)
            signs[i].SetActive(false);
        restartButton.SetActive(false);
    }

    /// <summary>
    /// The restart button is there in levels, but not in the instructions level.
    /// </summary>
    private void StageChanged(Stage fromStage, Stage toStage)
    {
        restartButton.SetActive(toStage == Stage.Level && PlayerPrefs.GetInt("FirstPlay", 0) != 0);
    }

    private void OnTap(TouchData touchData)
    {
        GameObject tapped = touchData.LastTouchedObject;
        if (Master.IsLocked() || tapped == null)
            return;

        if (tapped == settingsButton)
        {
            AudioManager.Play(AudioType.Button);
            WindowManager.instance.settingsScreen.Display(false);
        }
        else if (tapped == restartButton)
        {
            AudioManager.Play(AudioType.Button);
            CharacterManager.instance.Restart();
        }
        else
        {
            for (int i = 0; i < signs.Length; i++)
            {
                if (tapped == signs[i] && signs[i].activeInHierarchy)
                {
                    AudioManager.Play(AudioType.Button);
                    SignPressed((SignType)i);
                }
            }
        }
    }

    private void SignPressed(SignType type)
    {
        switch (type)
        {
            case SignType.Menu:
                Previewer.instance.GoToStageVertical(Stage.Menu, true);
                break;
            case SignType.Play:
                LevelEditor.instance.GoToPlayMode();
                break;
            case SignType.Stop:
                LevelEditor.instance.BackPressed();
                break;
            case SignType.Upload:
                LevelEditor.instance.UploadPressed();
                break;
            case SignType.Hint:
                WindowManager.instance.hintRequestScreen.Display(false);
                break;
            case SignType.Skins:
                Previewer.instance.GoToStageVertical(Stage.SkinShop);
                break;
            case SignType.Levels:
                LevelSelection.instance.OpenLastPageOfLevelSelection(-1);
                break;
            case SignType.no_ads:
                Dialog dialog = MDStore.NoAdsDialog;
                dialog.SuccessCallback = () => HideSign(SignType.no_ads);
                MDStoreHandler.instance.StartStoreDialog(dialog, MDStore.GetItemIDFromDialog(DialogType.STORE_ADFREE));
                break;
        }
    }
}
