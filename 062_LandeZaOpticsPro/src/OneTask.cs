/*
 * Holds one queued task for TaskMng (its ID, caller cookie, creation time and optional delay),
 * plus the event arguments that hand a task and the manager's cookie to handlers.
 */
using System;

namespace LandeZa.OpticsPro
{
    public class OneTask
    {
        public readonly int m_nTaskId;
        public readonly object m_taskCookie;
        public readonly DateTime m_createdTime;
        public readonly Int64 m_delayedMs;

        public OneTask(int nTaskId, object taskCookie, Int64 nNbMs)
        {
            m_nTaskId = nTaskId;
            m_taskCookie = taskCookie;
            // Local time at construction; TaskMng adds m_delayedMs to it to decide when the task
            // is due.
            m_createdTime = DateTime.Now;
            m_delayedMs = nNbMs;
        }
    }

    public class TaskEventArgs : EventArgs
    {
        public readonly OneTask m_task;
        public readonly object m_cookie;

        public TaskEventArgs(OneTask task, object cookie)
        {
            m_task = task;
            m_cookie = cookie;
        }
    }
}
