using UnityEngine;
using System.Collections;
using IXVELIX.Coroutines;

public class CoroutineHandler_Test : MonoBehaviour
{
    CoroutineQueue queue;

    private void Start()
    {
        // Runs on the shared host, not on this component.
        CoroutineHandler.StartCoroutine(TestRoutine());

        queue = new CoroutineQueue(Routine1(), Routine2(), Routine3());
        queue.ResumeOnAdd = true;
        queue.Start();

        // Invoke finds the method by its name string, so renaming AddRoutine1 breaks it without a
        // compile error. After one second it adds another Routine1.
        Invoke("AddRoutine1", 1);
    }

    void AddRoutine1()
    {
        queue.Add(Routine1());
    }

    IEnumerator TestRoutine()
    {
        Debug.Log("Test routine started!");
        yield return new WaitForSeconds(1);
        Debug.Log("Test routine ended!");
    }

    private IEnumerator Routine1()
    {
        Debug.Log("Routine 1");
        // Even a zero wait yields at least one frame, so the two logs land on different frames.
        yield return new WaitForSeconds(0);
        Debug.Log("Routine 1 end");
    }
    private IEnumerator Routine2()
    {
        Debug.Log("Routine 2");
        yield return new WaitForSeconds(0);
        Debug.Log("Routine 2 end");
    }
    private IEnumerator Routine3()
    {
        Debug.Log("Routine 3");
        yield return new WaitForSeconds(0);
        Debug.Log("Routine 3 end");
    }
}
