/*
 * Keeps an ordered queue of tasks and runs them one at a time through the application's WPF
 * dispatcher. AddTask puts a task in the list and queues a _ProcessTaskList pass. Each pass offers
 * the first due task to OnTaskToProcess and raises OnTaskToDelete once it is done, or puts it back
 * when the handler refuses. The pass then queues another pass or arms a one-shot timer for delayed
 * tasks. The timer callback goes back through Dispatcher.Invoke, so timed passes run on the
 * dispatcher thread like queued ones.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;
using System.Threading;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro
{
    public class TaskMng
    {
        /// <summary>
        /// Returning false means the task was not done; it stays in the list and is offered again
        /// on a later pass.
        /// </summary>
        public delegate bool TaskToProcessHandler(object sender, TaskEventArgs args);
        /// <summary>
        /// Raised once for each task that finishes or is removed by a clear, after it has been
        /// processed or just before it leaves the list.
        /// </summary>
        public delegate void TaskToDeleteHandler(object sender, TaskEventArgs args);

        private DispatcherPriority _priority;
        public DispatcherPriority Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
        /// <summary>
        /// Manager-wide cookie passed to every handler call, separate from each task's own cookie.
        /// </summary>
        object m_cookie;
        public event TaskToProcessHandler OnTaskToProcess;
        public event TaskToDeleteHandler OnTaskToDelete;

        /// <summary>
        /// Handlers are subscribed only when not null; with no process handler, every task counts
        /// as done at once (see _ProcessTask).
        /// </summary>
        void _Init(object i_cookie, TaskToProcessHandler i_h1, TaskToDeleteHandler i_h2, DispatcherPriority i_priority)
        {
            m_cookie = i_cookie;
            if (i_h1 != null)
                OnTaskToProcess += i_h1;
            if (i_h2 != null)
                OnTaskToDelete += i_h2;
            _priority = i_priority;
        }
        /// <summary>
        /// Index 0 is the next candidate: prioritary tasks go to the front and the rest to the end.
        /// </summary>
        List<OneTask> m_TaskList = new List<OneTask>();
        /// <summary>
        /// Never set to false in this class, so every step is logged at debug level.
        /// </summary>
        bool m_fTrace = true;


        public TaskMng(object i_cookie, TaskToProcessHandler i_h1, TaskToDeleteHandler i_h2, DispatcherPriority i_priority)
        {
            _Init(i_cookie, i_h1, i_h2, i_priority);
        }
        public TaskMng(object i_cookie, TaskToProcessHandler i_h1, TaskToDeleteHandler i_h2)
        {
            // Without an explicit priority, passes run at ApplicationIdle, only when the
            // application is idle.
            _Init(i_cookie, i_h1, i_h2, DispatcherPriority.ApplicationIdle);
        }


        /// <summary>
        /// Returns the live list, not a copy; changing it changes the queue directly.
        /// </summary>
        public List<OneTask> GetTaskList()
        {
            return m_TaskList;
        }

        /// <summary>
        /// Builds a new list, so the caller can modify the result without touching the queue.
        /// </summary>
        public List<OneTask> GetTaskList(int nTaskId)
        {
            List<OneTask> TaskListById = new List<OneTask>();
            foreach (OneTask _task in m_TaskList)
            {
                if (_task.m_nTaskId == nTaskId)
                {
                    TaskListById.Add(_task);
                }
            }
            return TaskListById;
        }


        public Int32 GetNbOfTasks()
        {
            return m_TaskList.Count;
        }

        public bool AddTask(int nTaskId, object cookieOfTheTask)
        {
            // Appends with no delay and replaces every older task with the same ID whatever its
            // cookie. Calling AddTask(5, a) twice leaves one task 5, and the first one is reported
            // to OnTaskToDelete.
            return AddTask(nTaskId, cookieOfTheTask, false, true, false);
        }

        public bool AddTask(int nTaskId, object cookieOfTheTask, bool fIsPrioritary, bool fAutoMergeSameTasks, bool fRestrictAutoMergeToEqualCookies)
        {
            return AddTask(nTaskId, cookieOfTheTask, fIsPrioritary, fAutoMergeSameTasks, fRestrictAutoMergeToEqualCookies, 0);
        }

        /// <summary>
        /// nNbMs is the delay in milliseconds before the task is due; 0 means it is due at once.
        /// </summary>
        public bool AddTask(int nTaskId, object cookieOfTheTask, bool fIsPrioritary, bool fAutoMergeSameTasks, bool fRestrictAutoMergeToEqualCookies, Int64 nNbMs)
        {
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8}, <AddTask(in)>   Adding new task={1}",Thread.CurrentThread.ManagedThreadId, nTaskId);
            // With fRestrictAutoMergeToEqualCookies, only old tasks whose cookie is the same
            // object reference are removed, since == on object compares references.
            if (fAutoMergeSameTasks)//merge/kill all old tasks having same ID
                ClearTask(nTaskId, fRestrictAutoMergeToEqualCookies, cookieOfTheTask);

            OneTask _task = new OneTask(nTaskId, cookieOfTheTask, nNbMs);
            if (fIsPrioritary)
            {
                //inserted at top list
                m_TaskList.Insert(0, _task);
            }
            else
            {
                //appended at list end
                m_TaskList.Add(_task);
            }
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <AddTask(out)>  now NbTask={1} with new task {2}",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count, _task.m_nTaskId);

            // When called from a handler during a pass, no pass is scheduled here; the running
            // pass reschedules itself afterwards if work remains.
            if (!_isInsideProcessTask)
            {
                _KillTimerIfAny();//if new task coming, previous timer no more useful
                // Each pass handles at most one task, so several AddTask calls may queue several
                // passes without running anything twice.
                Application.Current.Dispatcher.BeginInvoke(Priority, new LowPriorityDelegate(_ProcessTaskList));
            }

            return true;
        }
        delegate void LowPriorityDelegate();
        delegate void CloseWindowCallback();

        public void ClearTask(int nTaskId)
        {
            ClearTask(nTaskId, false, null);
        }

        /// <summary>
        /// Removes every task with the given ID, or, with fMergeIfCookiesEqual, only those whose
        /// cookie is the same reference as RefCookie. After one removal the list has changed, so
        /// the loop must not continue; the method recurses to rescan from the start. For example,
        /// with [5a, 7, 5b] and ID 5, it removes 5a, the recursion removes 5b, and a last call
        /// finds nothing.
        /// </summary>
        public void ClearTask(int nTaskId, bool fMergeIfCookiesEqual, object RefCookie)
        {
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <ClearTask(in)> gonna remove task {1}",Thread.CurrentThread.ManagedThreadId, nTaskId);

            if (m_TaskList.Count == 0)
            {
                // An empty queue has nothing left to wait for, so any pending timer is dropped
                // too.
                _KillTimerIfAny();
                return;
            }

            foreach (OneTask _task in m_TaskList)
            {
                if (_task.m_nTaskId == nTaskId)
                {
                    if (!fMergeIfCookiesEqual || _task.m_taskCookie == RefCookie)
                    {
                        _DeleteTask(_task);
                        m_TaskList.Remove(_task);

                        if (m_fTrace)
                            Log.Helper.Threading().Debug("#{0:x8} <ClearTask>  now NbTask={1}",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count);
                        //maybe another task needing to be cleared...
                        ClearTask(nTaskId, fMergeIfCookiesEqual, RefCookie);
                        if (m_fTrace)
                            Log.Helper.Threading().Debug("#{0:x8} <ClearTask(out)>",Thread.CurrentThread.ManagedThreadId);
                        return;
                    }
                }
            }
        }

        public void ClearAllTasks()
        {
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <ClearAllTasks(in)>",Thread.CurrentThread.ManagedThreadId);

            // The timer goes first because no delayed task will remain after the clear.
            _KillTimerIfAny();
            foreach (OneTask _task in m_TaskList)
            {
                // Every task is reported to OnTaskToDelete before the list is emptied.
                _DeleteTask(_task);
            }
            m_TaskList.Clear();
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <ClearAllTasks(out)>  now NbTask={1}",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count);
        }

        public bool Contains(int nTaskId)
        {
            foreach (OneTask _task in m_TaskList)
            {
                if (_task.m_nTaskId == nTaskId)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Runs one matching task immediately, outside the dispatcher queue. It takes the first
        /// task with that ID and, when cookieOfTheTask is not null, only one whose cookie is that
        /// same reference. It neither sets _isInsideProcessTask nor touches the timer.
        /// </summary>
        public void ProcessTask(int nTaskId, object cookieOfTheTask)
        {
            if (m_TaskList.Count == 0)
                return;

            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <ProcessTask(in)> processing task {1}",Thread.CurrentThread.ManagedThreadId, nTaskId);

            int i = -1;
            foreach (OneTask task in m_TaskList)
            {
                i++;
                if (task.m_nTaskId == nTaskId)
                {
                    if (cookieOfTheTask == null || task.m_taskCookie == cookieOfTheTask)
                    {
                        // Removed before the handler runs, so the handler sees the queue without
                        // it; index i is kept so an undone task goes back to the same place.
                        m_TaskList.RemoveAt(i);//remove it from the main list and process it here (recursive process task inside process processing task mays happen afterward)!

                        if (m_fTrace)
                            Log.Helper.Threading().Debug("#{0:x8} <ProcessTask>   now NbTask={1}",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count);

                        bool fDone = _ProcessTask(task);
                        if (fDone)
                        {
                            _DeleteTask(task);
                        }
                        else//undone
                        {
                            m_TaskList.Insert(i, task);
                            if (m_fTrace)
                                Log.Helper.Threading().Debug("#{0:x8} <ProcessTask>  now NbTask={1} (undone)",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count);
                        }

                        // The list was modified, so the loop stops here; at most one task is
                        // processed per call.
                        break;
                    }
                }
            }
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <ProcessTask(out)>",Thread.CurrentThread.ManagedThreadId);
        }


        /// <summary>
        /// One dispatcher pass: processes at most the first due task in list order, then decides
        /// what triggers the next pass.
        /// </summary>
        private void _ProcessTaskList()
        {
            if (m_TaskList.Count == 0)
            {
                return;
            }
            // One time snapshot serves both loops, so each task's due state is judged against the
            // same instant.
            Int64 nNow = DateTime.Now.Ticks;


            _isInsideProcessTask = true;
            foreach (OneTask task in m_TaskList)
            {
                if (task.m_delayedMs != 0)
                {
                    // A 500 ms task created at tick T becomes due only once nNow passes T +
                    // 5,000,000; exactly at the deadline it is still skipped.
                    Int64 nTaskDeadLine = task.m_createdTime.Ticks + task.m_delayedMs * 10000;//1 ms = 10,000 ticks
                    if (nTaskDeadLine >= nNow)//not reached expiration yet
                        continue;
                }
                if (m_fTrace)
                    Log.Helper.Threading().Debug("#{0:x8} <_ProcessTaskList> (task={1})",Thread.CurrentThread.ManagedThreadId, task.m_nTaskId);
                int nTaskIndex = m_TaskList.IndexOf(task);
                m_TaskList.RemoveAt(nTaskIndex);//remove it from the main list and process it here (maybe recursive process taskifications here)!
                if (m_fTrace)
                    Log.Helper.Threading().Debug("#{0:x8} <_ProcessTaskList>  now NbTask={1}",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count);

                if (_ProcessTask(task))
                {
                    _DeleteTask(task);
                }
                else//undone
                {
                    // The handler may have removed tasks, so the old index is clamped to the list
                    // length. A task that sat at index 3, with 2 entries left, is reinserted at
                    // the end.
                    m_TaskList.Insert(Math.Min(nTaskIndex, m_TaskList.Count), task);
                    if (m_fTrace)
                        Log.Helper.Threading().Debug("#{0:x8} <_ProcessTaskList>  now NbTask={1} (undone)",Thread.CurrentThread.ManagedThreadId, m_TaskList.Count);
                }

                // Only one task per pass, and the list has just changed, so the enumeration cannot
                // go on.
                break;
            }
            _isInsideProcessTask = false;//simple way to know if this _ProcessTaskList() task is due to previous tasks' processings [it happens when some process task where recursive process task]

            if (m_TaskList.Count == 0)
            {
                _KillTimerIfAny();
                return;
            }

            // Ends as 0 when some task is due now; otherwise it holds the smallest delay, in
            // milliseconds, among the waiting tasks.
            Int64 nMinDelayedTime = Int64.MaxValue;
            foreach (OneTask task in m_TaskList)
            {
                if (task.m_delayedMs != 0)
                {
                    Int64 nTaskDeadLine = task.m_createdTime.Ticks + task.m_delayedMs * 10000;//1 ms = 10,000 ticks
                    if (nTaskDeadLine >= nNow) //not reach 0 yet
                    {
                        // Takes the task's m_delayedMs as is: waiting tasks with delays 200 and
                        // 1000 give a 200 ms timer.
                        nMinDelayedTime = Math.Min(nMinDelayedTime, task.m_delayedMs);
                        continue;
                    }
                }
                nMinDelayedTime = 0;
                break;
            }

            if (nMinDelayedTime == 0)
            {
                if (m_TaskList.Count != 0)
                    Application.Current.Dispatcher.BeginInvoke(Priority, new LowPriorityDelegate(_ProcessTaskList));
                return;
            }

            if (_timer != null)
                _KillTimerIfAny();
            // A period of -1 makes the timer fire once; the pass it triggers arms a new timer if
            // tasks are still waiting.
            _timer = new System.Threading.Timer(_TimerCallback, this, nMinDelayedTime, -1);
            // Timer IDs only label timers in the log.
            _timerId = s_timerCountId;
            if (m_fTrace)
                Log.Helper.Threading().Debug("Create timer #{0} each {1} s",_timerId, nMinDelayedTime / 1000);
            s_timerCountId++;
        }

        private void _TimerCallback(Object state)
        {
            // The callback runs on a pool thread; Invoke blocks it until _OnTimeOut has run on the
            // dispatcher thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new CloseWindowCallback(_OnTimeOut));
        }


        private void _OnTimeOut()
        {
            // Clears _timer before the pass, which may arm a new one.
            _KillTimerIfAny();
            _ProcessTaskList();
        }


        static int s_timerCountId = 0;
        Timer _timer = null;
        int _timerId;
        bool _isInsideProcessTask = false;

        /// <summary>
        /// Does nothing when no timer is armed, so callers can use it without checking first.
        /// </summary>
        void _KillTimerIfAny()
        {
            if (_timer == null)
                return;

            if (m_fTrace)
                Log.Helper.Threading().Debug("Removing timer #{0}", _timerId);
            _timer.Dispose();
            _timer = null;
        }

        void _DeleteTask(OneTask task)
        {
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} _DeleteTask task={1}",Thread.CurrentThread.ManagedThreadId, task.m_nTaskId);
            if (OnTaskToDelete != null)
            {
                OnTaskToDelete(this, new TaskEventArgs(task, m_cookie));
            }
        }

        /// <summary>
        /// Returns true when the handler accepts the task or when no handler is subscribed. With
        /// several subscribers, only the last one's return value counts, as with any multicast
        /// delegate that returns a value.
        /// </summary>
        bool _ProcessTask(OneTask task)
        {
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <_ProcessTask(in)>  processing task {1}",Thread.CurrentThread.ManagedThreadId, task.m_nTaskId);

            if (OnTaskToProcess != null)
            {
                if (!OnTaskToProcess(this, new TaskEventArgs(task, m_cookie)))
                {
                    if (m_fTrace)
                        Log.Helper.Threading().Debug("#{0:x8} <_ProcessTask(out)> Processing was denied",Thread.CurrentThread.ManagedThreadId);
                    return false;
                }
            }

            //else      no handler => delete by itself normal task
            if (m_fTrace)
                Log.Helper.Threading().Debug("#{0:x8} <_ProcessTask(out)>",Thread.CurrentThread.ManagedThreadId);
            return true;
        }
    }
}
