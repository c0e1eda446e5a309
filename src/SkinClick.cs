/*
 * On a tap, when not locked and not already animating, shows this crate's bundle in the skin
 * previewer and queues a squash-and-stretch jump. The queued Unlock then clears the busy flag so
 * the next tap is accepted.
 */
using UnityEngine;
using System.Collections;

public class SkinClick : MonoBehaviour
{
	#pragma warning disable 618

    [SerializeField]
    private BaseCharacter baseCharacter;
    private bool isUnlocked;
    private bool isAnimating;

    public void OnMouseDown ()
    {
        if (!Master.IsLocked() && !isAnimating)
        {	
			isAnimating = true;
            SkinPreviewer.instance.OnSkinClick(baseCharacter);
			CoroutineQueue container = new CoroutineQueue(
				Skin.AnimationList[SkinAnimation.SquashAndStretchJump].Invoke(baseCharacter),
				Unlock());
			container.Start();
        }
    }

    public IEnumerator Unlock ()
    {
		isAnimating = false;
		yield return null;
    }
}
