/*
 * Runs tasks posted from the SDK's callback threads on the Unity main thread: PostTask queues the
 * task, and the Update of the dispatcher object (created on first use) runs the queue.
 */
using System;
using System.Collections.Generic;

namespace FenvaDex.Union
{
    public class UnityDispatcher : MonoSingletonBase<UnityDispatcher>
    {
        private static readonly Queue<Action> _tasks = new Queue<Action>();

        public static void PostTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }
            // Makes sure a dispatcher object is there to run the queue.
            var dispatcher = Instance;
        }

        private void Update()
        {
            while (true)
            {
                Action task;
                lock (_tasks)
                {
                    if (_tasks.Count == 0)
                    {
                        return;
                    }
                    task = _tasks.Dequeue();
                }
                task();
            }
        }
    }
}
