/*
 * A tappable tile-type button in the editor. A tap outside play mode selects its field type in
 * LevelEditor and turns its label green; while highlighted it listens to ChangeTileEvent, so the
 * next selection turns it back blue. The Place selector selects itself each time it is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IXVELIX.Touching;
using UnityEngine.UI;

public class TileSelector : MonoBehaviour {

    [SerializeField] public FieldType type;

    [SerializeField] private GameObject canvas;
    [SerializeField] private Text text;
    [SerializeField] private Image whiteOverlay;

    private Material tile;

    [SerializeField] private float textTimer;

    private Vector3 initialPosition;

    private bool highlight;
    private bool isDisplayed = false;

    void OnEnable () {
        // During the first 0.1 seconds of game time, enabling skips the material lookup, the touch
        // subscription and the Place selection.
        if (Time.time < 0.1f) {
            return;
        }
        tile = GetComponent<Renderer>().material;
        TouchHandler.instance.Subscribe(TouchPatterns.Tap, TouchEvent);

        if (type == FieldType.Place)
            LevelEditor.instance.ChangeTile(this);
    }

    void OnDisable () {
        isDisplayed = false;
    }

    void TouchEvent (TouchData touchData) {
        if (!LevelEditor.instance.InPlayMode) {
            if (gameObject == touchData.LastTouchedObject) {
                AudioManager.Play(AudioType.HitCrate, null, 1f, 1f);
                LevelEditor.instance.ChangeTile(this);
                Animate(true);
            }
        }
    }

    /// <summary>
    /// Parameterless form that fits ChangeTileEvent and clears the highlight.
    /// </summary>
    void Animate() {
        Animate(false);
    }

    public void Animate(bool hit) {
        if (hit != highlight) {
            highlight = !highlight;
            ModifyListener();
            // A duration of 0 skips the loop, so the color changes at once.
            StartCoroutine(AnimateColor(text.color, (highlight) ? Master.green : Master.blue, 0));
        }
    }

    /// <summary>
    /// Ties the event subscription to the highlight, so only a highlighted selector reacts to the
    /// next tile change.
    /// </summary>
    public void ModifyListener () {
        if (highlight)
            LevelEditor.instance.ChangeTileEvent += Animate;
        else
            LevelEditor.instance.ChangeTileEvent -= Animate;
    }

    IEnumerator AnimateColor(Color from, Color to, float duration, bool animateOverlay = false) {
        float t = 0.0001f;
        while (t < duration) {
            text.color = Color.Lerp(from, to, Master.SmoothStep(t / duration));
            if (animateOverlay && whiteOverlay != null) {
                whiteOverlay.color = new Color(1, 1, 1, 1 - text.color.a);
            }

            yield return new WaitForFixedUpdate();
            t += Time.fixedDeltaTime;
        }

        text.color = to;
    }

}
