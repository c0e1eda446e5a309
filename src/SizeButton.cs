/*
 * Cycles the editor's crate size 1, 2, 3 and back to 1 on click, one child model per size. Clicks
 * are ignored while Master is locked or in play mode; otherwise the new size goes to LevelEditor
 * at once while an animation squashes or stretches the current model, swaps models and pops the
 * next one in with an overshoot. Interaction stays locked until the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SizeButton : MonoBehaviour {

    [SerializeField] private GameObject[] crateSize;

    /// <summary>
    /// currentSize changes only at the end of the animation; the lock prevents a second click
    /// before then.
    /// </summary>
    int currentSize = 1;
    int nextSize = 2;

    void Awake () {
        for (int i = 0; i < crateSize.Length; i++) {
            crateSize[i].SetActive(i == currentSize - 1);
        }
    }

    void OnMouseDown () {
        ChangeCrateSize();
    }

    void ChangeCrateSize () {
        if (Master.IsLocked()) {
            return;
        }

        if (LevelEditor.instance.InPlayMode) {
            return;
        }

        // Example: size 3 wraps to 1, size 2 goes to 3.
        if (currentSize == 3)
            nextSize = 1;
        else
            nextSize = 1 + currentSize;

        StartCoroutine(ChangeCrateSizeRoutine());
        LevelEditor.instance.CratePressed(nextSize);
    }

    IEnumerator ChangeCrateSizeRoutine () {
        Master.LockInteraction("SizeChange");
        float t = 0;
        float speed = 15;
        while (t < 1) {
            // A larger next size squashes the model by 8%, a smaller one stretches it by 6%; sin(t
            // * 3.14) rises and falls back near zero over the phase, which lasts about a thirtieth
            // of a second at 30 units per second.
            if (currentSize < nextSize) {
                crateSize[currentSize - 1].transform.localScale = IXVELIX.Interpolations.Interpolation.LerpUnclamped(Vector3.one, Vector3.one - Vector3.up * 0.08f, Mathf.Sin(t * 3.14f));
            } else {
                crateSize[currentSize - 1].transform.localScale = IXVELIX.Interpolations.Interpolation.LerpUnclamped(Vector3.one, Vector3.one + Vector3.up * 0.06f, Mathf.Sin(t * 3.14f));
            }

            t += Time.deltaTime * speed * 2;
            yield return null;
        }

        crateSize[currentSize - 1].transform.localScale = Vector3.one;
        crateSize[currentSize - 1].SetActive(false);
        crateSize[nextSize - 1].SetActive(true);

        // Scale the new model grows from, chosen by the size being left.
        Vector3 startSize;
        if (currentSize == 1) {
            startSize = new Vector3(1f, 0.5f, 1f);
        } else if (currentSize == 2) {
            startSize = new Vector3(1f, 0.666f, 1f);
        } else {
            startSize = new Vector3(1f, 3f, 1f);
        }

        t = 0;
        while (t < 1) {
            // The second phase runs at half the first one's rate, about a fifteenth of a second.
            crateSize[nextSize - 1].transform.localScale = IXVELIX.Interpolations.Interpolation.LerpUnclamped(startSize, Vector3.one, IXVELIX.Interpolations.Interpolation.Overshoot(t, 1f));
            t += Time.deltaTime * speed;
            yield return null;
        }

        crateSize[nextSize - 1].transform.localScale = Vector3.one;

        currentSize = nextSize;
        Master.UnlockInteraction("SizeChange");
    }

    /// <summary>
    /// Drops the object from 15 units above its end position with a t squared ease, clamped at 1,
    /// then snaps it exactly to the end height.
    /// </summary>
    IEnumerator IntroFly (Vector3 endPosition) {
        float t = 0;
        Vector3 position = endPosition;
        float endY = position.y;
        float startY = endY + 15;
        transform.position = new Vector3(position.x, startY, position.z);

        while ((endPosition - transform.position).magnitude >= 0.01f) {
            t += Time.deltaTime;
            position.y = Mathf.Lerp(startY, endY, Mathf.Clamp01(t * t));
            transform.position = position;
            yield return null;
        }

        position.y = endY;
        transform.position = position;
    }

    /// <summary>
    /// Raises the object 15 units over about one second, then destroys it.
    /// </summary>
    IEnumerator OutroFly () {
        float t = 0;
        Vector3 position = transform.position;
        float y = position.y;
        float endY = y + 15;
        t += Time.deltaTime;
        while (t <= 1) {
            position.y = Mathf.Lerp(y, endY, t * t);
            transform.position = position;
            yield return null;
            t += Time.deltaTime;
        }

        Destroy(gameObject);
    }

}
