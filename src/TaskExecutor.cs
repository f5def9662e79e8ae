/*
 * Runs queued tasks on Unity's main thread, one per frame. ScheduleTask may be called from other
 * threads, because both sides lock the same object. The queue holds at most 100 tasks, and any
 * scheduled while it is full are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskExecutor : MonoBehaviour
{
    private Queue<Task> TaskQueue = new Queue<Task>();

    private object _queueLock = new object();

    void Update()
    {
        lock (_queueLock)
        {
            if (TaskQueue.Count > 0)
            {
                // The task runs while the lock is held, so a slow task blocks scheduling from
                // other threads.
                TaskQueue.Dequeue().Invoke();
            }
        }
    }

    public void ScheduleTask(Task newTask)
    {
        lock (_queueLock)
        {
            if (TaskQueue.Count < 100)
            {
                TaskQueue.Enqueue(newTask);
            }
        }
    }
}
