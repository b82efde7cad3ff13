/*
 * Gives each instance a handle on a job list that static dictionaries share among all instances
 * with the same affinity name. The constructor counts one more user and creates the list if
 * needed. Dispose counts one down and, at zero, removes both entries. Submit records a job and
 * then queues it on the .NET thread pool, where it runs Process and then removes itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PelveNex.DataBinding.Base;

namespace PelveNex.DataBinding.AsyncBindings
{
    internal class AsyncBindingThreadPoolThreading : IAsyncBindingThreading
    {
        private static readonly Dictionary<string, uint> _affinityUsages = new Dictionary<string, uint>();
        private static readonly Dictionary<string, SafeList<BindingLoadingJob>> _jobs = new Dictionary<string, SafeList<BindingLoadingJob>>();
        private readonly string _affinityName;

        public AsyncBindingThreadPoolThreading(string affinityName)
        {
            _affinityName = affinityName;
            lock (_affinityUsages) {
                if (!_affinityUsages.ContainsKey(affinityName)) {
                    _affinityUsages.Add(affinityName, 0);
                }
                _affinityUsages[affinityName]++;

                if (!_jobs.ContainsKey(affinityName)) {
                    _jobs.Add(affinityName, new SafeList<BindingLoadingJob>(true));
                }
            }
        }

        public void Dispose()
        {
            lock (_affinityUsages) {
                _affinityUsages[_affinityName]--;
                if (_affinityUsages[_affinityName] == 0) {
                    _affinityUsages.Remove(_affinityName);
                    _jobs.Remove(_affinityName);
                }
            }
        }

        public IList<BindingLoadingJob> Jobs
        {
            get
            {
                return _jobs[_affinityName];
            }
        }

        /// <summary>
        /// Adding before queueing means Jobs.Count already includes the job when
        /// UpdateBindingInJobs looks. Removal uses the captured list, not a dictionary lookup.
        /// </summary>
        public void Submit(BindingLoadingJob job)
        {
            SafeList<BindingLoadingJob> jobs = _jobs[_affinityName];
            jobs.Add(job);
            ThreadPool.QueueUserWorkItem(delegate (Object data)
            {
                job.Process();
                jobs.Remove(job);
            });
        }
    }
}
