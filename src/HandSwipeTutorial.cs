/*
 * Runs a swipe tutorial as a coroutine: the arrow grows in, then a hand repeatedly pops in, slides
 * from its starting local position to the serialized target and shrinks away. The loop runs until
 * the hand is deactivated, which StopTutorial does, including on a character move reported through
 * MoveEvent.
 */
using UnityEngine;
using System.Collections;
using IXVELIX.Interpolations;

public class HandSwipeTutorial : Singleton<HandSwipeTutorial> {


    public GameObject hand;
    public GameObject arrow;
    [SerializeField]
    private Vector3 to;
    Vector3 smallScale = Vector3.zero;

    public void Awake() {
        arrow.gameObject.SetActive(false);
        hand.gameObject.SetActive(false);
    }

    public IEnumerator StartTutorial() {
        Vector3 originalScale = hand.transform.localScale;
        Vector3 from = hand.transform.localPosition;
        float t = 0;
        // Speed factor for the pop-in and shrink phases: at 3 per second each takes about a third
        // of a second.
        float handInOut = 3;
        t = 0;
        arrow.gameObject.SetActive(true);
        CharacterManager.instance.MoveEvent += CharacterMoved;
        while (t < 1) {
            t += Time.deltaTime * handInOut;
            arrow.transform.localScale = (Interpolation.LerpUnclamped(new Vector3(originalScale.x, 0, originalScale.z), originalScale, Interpolation.Overshoot(t)));
            yield return null;
        }
        hand.gameObject.SetActive(true);
        // Checked only once per cycle, so a stop mid-cycle lets that cycle's remaining steps run
        // on the hidden hand before the coroutine ends.
        while (hand.gameObject.activeSelf) {
            hand.transform.localPosition = from;
            hand.transform.localScale = smallScale;
            t = 0;
            while (t < 1) {
                t += Time.deltaTime * handInOut;
                hand.transform.localScale = (Interpolation.LerpUnclamped(smallScale, originalScale, Interpolation.Overshoot(t)));
                yield return null;
            }
            AudioManager.Play(AudioType.PopIn);
            hand.transform.localScale = originalScale;
            t = 0;
            while (t < 1) {
                // Half speed, so the slide takes about two seconds.
                t += Time.deltaTime * 0.5f;
                hand.transform.localPosition = (Interpolation.LerpUnclamped(from, to, Interpolation.SmoothStep(Interpolation.Accelerate(t))));
                yield return null;
            }
            t = 0;
            while (t < 1) {
                t += Time.deltaTime * handInOut;
                hand.transform.localScale = (Interpolation.LerpUnclamped(originalScale, smallScale, Interpolation.Accelerate(t)));
                yield return null;
            }
        }
    }

    public void CharacterMoved(int moves) {
        StopTutorial();
    }

    public void StopTutorial() {
        // The guard makes repeated calls silent, so the success sound plays only on the first
        // stop.
        if (hand.gameObject.activeSelf) {
            AudioManager.Play(AudioType.Succese);
            hand.SetActive(false);
            arrow.SetActive(false);
        }
    }

}
