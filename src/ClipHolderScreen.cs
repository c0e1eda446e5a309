/*
 * Cancelable window that, when opening on a custom level, copies that level's ID to the clipboard
 * and shows a share message.
 */
using UnityEngine;
using IXVELIX.Touching;
using UnityEngine.UI;
using IXVELIX.Debugging;

public class ClipHolderScreen :  BaseWindow {

    [SerializeField]
    private Text clipTitleText;
    [SerializeField]
    private Text secondText;

    public void Awake() {
        _canCancel = true;
    }

    public override void OnRoutineStart() {
        // Exact type match, so subclasses are skipped and other levels keep the previous texts.
        if (LevelManager.instance.CurrentLevel.GetType() == typeof(CustomLevel)) {
            CustomLevel level = (CustomLevel)LevelManager.instance.CurrentLevel;
            UniPasteBoard.SetClipBoardString(level.Id.ToString());
            clipTitleText.text = "The ID [<i><color=#008000ff>" + level.Id + "</color></i>] have been copied to your clip holder";
            secondText.text = "Share this ID with your friends and family";
        }
    }
}
