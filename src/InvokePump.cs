/*
 * Runs actions on the thread that calls Update: BeginInvoke may be called from any thread and
 * queues the action; Update runs everything queued so far, in order.
 */
using System;
using System.Collections.Generic;

public class InvokePump
{
    private readonly object m_lock = new object();
    private Queue<Action> m_queue = new Queue<Action>();

    public void BeginInvoke(Action action)
    {
        lock (m_lock)
        {
            m_queue.Enqueue(action);
        }
    }

    public void Update()
    {
        Queue<Action> toRun;
        lock (m_lock)
        {
            if (m_queue.Count == 0)
            {
                return;
            }
            toRun = m_queue;
            m_queue = new Queue<Action>();
        }

        // Run outside the lock, so that an action may queue another one (it runs next Update).
        while (toRun.Count > 0)
        {
            toRun.Dequeue()();
        }
    }
}
