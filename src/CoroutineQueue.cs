using System.Collections;
using System.Collections.Generic;
using IXVELIX.Coroutines;

/// <summary>
/// Runs routines one after another on <see cref="CoroutineHandler"/>: each starts once the one
/// before it has finished.
/// </summary>
public class CoroutineQueue
{
    /// <summary>
    /// When set, a routine added after a started queue ran empty starts it again.
    /// </summary>
    public bool ResumeOnAdd;

    /// <summary>
    /// True from <see cref="Stop"/> until the running routine has ended. The running routine may
    /// read it to wind down early.
    /// </summary>
    public bool Stopping { get; private set; }

    private readonly Queue<IEnumerator> routines;

    // Start was called and the queue was not stopped since.
    private bool started;

    // A routine of the queue is running.
    private bool running;

    /// <summary>
    /// Queues the routines in the given order; they run once <see cref="Start"/> is called.
    /// </summary>
    public CoroutineQueue(params IEnumerator[] routines)
    {
        this.routines = new Queue<IEnumerator>(routines);
    }

    /// <summary>
    /// Adds a routine behind the others. A running queue gets to it in turn; a queue that ran
    /// empty starts again only with <see cref="ResumeOnAdd"/> set.
    /// </summary>
    public void Add(IEnumerator routine)
    {
        routines.Enqueue(routine);

        if (ResumeOnAdd && started && !running)
        {
            Run();
        }
    }

    /// <summary>
    /// Starts running the queued routines, unless they already run.
    /// </summary>
    public void Start()
    {
        started = true;

        if (!running)
        {
            Run();
        }
    }

    /// <summary>
    /// Runs no further routine. The running one sees <see cref="Stopping"/> until it ends; then
    /// the queue is emptied and Stopping cleared.
    /// </summary>
    public void Stop()
    {
        started = false;

        if (running)
        {
            Stopping = true;
        }
        else
        {
            routines.Clear();
        }
    }

    private void Run()
    {
        running = true;
        CoroutineHandler.StartCoroutine(RunRoutines());
    }

    private IEnumerator RunRoutines()
    {
        while (routines.Count > 0 && !Stopping)
        {
            yield return CoroutineHandler.StartCoroutine(routines.Dequeue());
        }

        running = false;

        if (Stopping)
        {
            routines.Clear();
            Stopping = false;
        }
    }
}
