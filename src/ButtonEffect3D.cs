/*
 * Plays a squash-and-stretch effect on one transform; a busy flag makes Play ignore calls during
 * the effect unless overrule is passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonEffect3D {
	
    bool isAnimating;
    Transform transform;

	public ButtonEffect3D(Transform transform) {
        this.transform = transform; 
    }

    public void Play(bool overrule = false) {
        if (!isAnimating || overrule) {
            isAnimating = true;
            CoroutineQueue queue = new CoroutineQueue(VisualEffects.instance.SquashAndStretchPreJump(transform), IsDone());
            queue.Start();
        }
    }

    /// <summary>
    /// Queued after the effect, this clears the busy flag so Play accepts the next call.
    /// </summary>
    IEnumerator IsDone() {
        isAnimating = false;
        yield return null;
    }

}
