/*
 * Share button that appears after the first play and slides between its initial local position,
 * used outside level selection, and the serialized second position, used in level selection. Awake
 * hooks stage changes and taps, and a tap on this object triggers sharing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IXVELIX.Touching;

public class CameraButton : MonoBehaviour {

    [SerializeField]Vector3 secondPosition;
    Vector3 initialPosition;
    bool currentState = true;

    public void Awake () {
        initialPosition = gameObject.transform.localPosition;
        Previewer.instance.OnStageChanged += StageChanged;
        TouchHandler.instance.Subscribe(TouchPatterns.Tap, OnTap);
    }

    public void OnTap(TouchData touchData) {
        if (touchData.LastTouchedObject == gameObject)
            SocialMediaShareHandler.Share();
    }

    public void StageChanged (Stage fromStage, Stage toStage) {
        // Hidden while FirstPlay reads 0, which GetInt also returns for a missing key.
        gameObject.SetActive(!(PlayerPrefs.GetInt("FirstPlay") == 0));
        bool outsideLevelSelection = (toStage == Stage.LevelSelection ? false : true);
        // The button only moves when its state actually flips, so repeated stage changes do not
        // restart the slide. A hidden button keeps its state and place until it is shown.
        if (currentState != outsideLevelSelection && gameObject.activeSelf) {
            StartCoroutine(MoveButton(!currentState));
            currentState = !currentState;
        }
    }

    /// <summary>
    /// Half-second slide in fixed steps; true swaps the endpoints to head back to the initial
    /// place, and the last line snaps exactly onto the target.
    /// </summary>
    IEnumerator MoveButton(bool toInitialPosition) {
        float t = 0.00001f;
        Vector3 fromPosition = initialPosition;
        Vector3 toPosition = secondPosition;
        if (toInitialPosition) {
            Vector3 tempVec = toPosition;
            toPosition = fromPosition;
            fromPosition = tempVec;
        }
        while (t < 0.5f) {
            transform.localPosition = Vector3.Lerp(fromPosition, toPosition, Master.SmoothStep(t / 0.5f));
            yield return new WaitForFixedUpdate();
            t += Time.fixedDeltaTime;
        }
        transform.localPosition = toPosition;
    }

}
