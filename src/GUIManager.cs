/*
 * Sets the UI scale factor on the CanvasScaler taken from the same object in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : Singleton<GUIManager> {
    CanvasScaler canvasScaler;

    void Awake() {
        canvasScaler = GetComponent<CanvasScaler>();
    }

    public void ChangeScale(float scale) {
        canvasScaler.scaleFactor = scale;
    }

}
