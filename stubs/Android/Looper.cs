// Stand-in for Android's main looper: the main thread's message queue, which runs every posted
// action on that one thread and is the SynchronizationContext of its async code.
using System.Collections.Concurrent;

namespace Android.OS;

public sealed class Looper
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;

    Looper(Thread thread) => this.thread = thread;

    public static Looper? MainLooper { get; private set; }

    public bool IsCurrentThread => Thread.CurrentThread == thread;

    /// <summary>Makes the calling thread the main thread.</summary>
    public static void PrepareMainLooper()
    {
        MainLooper = new Looper(Thread.CurrentThread);
        SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
    }

    /// <summary>Runs the main thread's queue until Quit.</summary>
    public static void Loop()
    {
        foreach (var action in MainLooper!.queue.GetConsumingEnumerable())
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"[main thread] {e}");
            }
        }
    }

    public void Post(Action action)
    {
        if (!queue.IsAddingCompleted)
            queue.Add(action);
    }

    public void Quit() => queue.CompleteAdding();

    sealed class LooperSynchronizationContext(Looper looper) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => looper.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object? state)
        {
            if (looper.IsCurrentThread) d(state);
            else
            {
                using var done = new ManualResetEventSlim();
                looper.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}
