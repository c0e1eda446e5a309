/*
 * Makes a menu crate jump, first after a 1 to 3 second delay and then every 3 to 6 seconds. Unity
 * stops the coroutine when the object is disabled, so each re-enable starts over with the initial
 * delay.
 */
using System.Collections;
using UnityEngine;

public class MainMenuCrateBehaviour : MonoBehaviour
{
    [SerializeField] private BaseCharacter aICrate;

    private void OnEnable()
    {
        StartCoroutine(JumpRoutine());
    }

    private IEnumerator JumpRoutine()
    {
        yield return new WaitForSeconds(Random.Range(1f, 3));

        while (gameObject.activeSelf)
        {
            aICrate.Jump();
            yield return new WaitForSeconds(Random.Range(3f, 6));
        }
    }
}
