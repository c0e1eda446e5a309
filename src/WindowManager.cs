/*
 * Keeps inspector references to the game's screens so other code reaches them through the
 * singleton, as MDStoreHandler does with dialogScreen. Awake creates and initializes the network
 * dialog handler and hides the cancel area.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowManager : Singleton<WindowManager> {

    public Vector3 defaultStartPosition;
    public Vector3 defaultEndPosition;

    public ResultScreen resultScreen;
    public DialogScreen dialogScreen;
    public SettingsScreen settingsScreen;
    public ClipHolderScreen clipHolderScreen;
    public CreditsScreen creditScreen;
    public HintRequestScreen hintRequestScreen;

    public GameObject cancelArea;

    // Shows the network dialogs around server requests
    private NetworkDialogHandler _networkListener;

    public void Awake()
    {
        _networkListener = new NetworkDialogHandler();
        _networkListener.Initialize();
        cancelArea.SetActive(false);
    }
}
