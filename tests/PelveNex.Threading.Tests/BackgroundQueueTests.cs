/*
 * Most tests hold the worker with a Recorder whose blocking item waits on a gate, queue the rest,
 * then open the gate, so the recorded order comes from the queue and not from timing. They cover
 * order of addition, priority order with re-added items, cancellation and its event, duplicate
 * adds weighed against cancels, and an exception in one item being reported while the next still
 * runs. Each test waits with WaitForCompletion under Timeout and asserts its result, so a stuck
 * worker fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using PelveNex.Threading;
using Xunit;

namespace PelveNex.Threading.Tests
{
    public class BackgroundQueueTests
    {
        /// <summary>
        /// Milliseconds (10 s) for the gate and the spin waits, also passed to WaitForCompletion.
        /// </summary>
        private const int Timeout = 10000;

        /// <summary>
        /// Records the items it runs; the first item blocks until the gate opens, so all later
        /// items are queued before any of them is taken.
        /// </summary>
        private sealed class Recorder
        {
            private readonly ManualResetEventSlim gate = new ManualResetEventSlim();
            private readonly string blocker;

            public readonly List<string> Ran = new List<string>();

            public Recorder(string blocker)
            {
                this.blocker = blocker;
            }

            public void Run(IWorkItem<string> workItem)
            {
                if (workItem.Item == blocker)
                {
                    // Wait gives false after Timeout, so the assertion throws inside the worker
                    // instead of blocking it indefinitely.
                    Assert.True(gate.Wait(Timeout));
                }

                // Locked because Run is called on queue threads while the test reads the list.
                lock (Ran)
                {
                    Ran.Add(workItem.Item);
                }
            }

            public void Open()
            {
                gate.Set();
            }
        }

        [Fact]
        public void BackgroundQueue_RunsItemsInTheOrderTheyWereAdded()
        {
            var recorder = new Recorder("a");
            using (var queue = new BackgroundQueue<string>(recorder.Run, new StandardThreadProvider(ThreadPriority.Normal, 200), 1))
            {
                foreach (var item in new[] { "a", "b", "c", "d", "e" })
                {
                    queue.AddWorkItem(item);
                }

                // All five items are added before a can finish, so b to e are all waiting when the
                // worker is freed.
                recorder.Open();

                Assert.True(queue.WaitForCompletion(Timeout));
                Assert.Equal(new[] { "a", "b", "c", "d", "e" }, recorder.Ran);
                Assert.Equal(0, queue.JobsInProcessOrAwaiting);
            }
        }

        [Fact]
        public void PrioritizedQueue_RunsLowerValuesFirst_AndReAddingOnlyRaisesPriority()
        {
            var recorder = new Recorder("blocker");
            using (var queue = new PrioritizedBackgroundQueue<string>(recorder.Run, new ThreadPoolThreadProvider()))
            {
                queue.AddWorkItem("blocker", 0);
                // Wait until the blocker is taken, so the rest is ordered among itself.
                SpinWait.SpinUntil(() => queue.JobsInProcess == 1, Timeout);

                // Lower values run first; p1 and p1-later share priority 1 and are expected in the
                // order they were added.
                queue.AddWorkItem("p5", 5);
                queue.AddWorkItem("p1", 1);
                queue.AddWorkItem("p3", 3);
                queue.AddWorkItem("p1-later", 1);
                // Re-added more urgent: moves from 5 to 0. Re-added less urgent: stays at 3.
                queue.AddWorkItem("p5", 0);
                queue.AddWorkItem("p3", 9);

                recorder.Open();

                Assert.True(queue.WaitForCompletion(Timeout));
                // Trace: p5, moved to 0, runs first, then both priority-1 items in add order, then
                // p3 at its kept 3.
                Assert.Equal(new[] { "blocker", "p5", "p1", "p1-later", "p3" }, recorder.Ran);
            }
        }

        [Fact]
        public void CancelledItem_DoesNotRun_AndIsReported()
        {
            var recorder = new Recorder("a");
            var cancelled = new List<string>();
            using (var queue = new BackgroundQueue<string>(recorder.Run, new ThreadPoolThreadProvider(), 1))
            {
                queue.WorkItemCancelled += (sender, item) => cancelled.Add(item);

                queue.AddWorkItem("a");
                queue.AddWorkItem("b");
                queue.AddWorkItem("c");
                // b is cancelled while it waits behind a, so Run never sees it and
                // WorkItemCancelled hands it back.
                queue.Cancel("b");

                recorder.Open();

                Assert.True(queue.WaitForCompletion(Timeout));
                Assert.Equal(new[] { "a", "c" }, recorder.Ran);
                Assert.Equal(new[] { "b" }, cancelled);
            }
        }

        [Fact]
        public void ItemAddedTwice_RunsOnce_AndNeedsTwoCancels()
        {
            var recorder = new Recorder("a");
            // Unlike the other queues, this one gets a trailing true; the duplicate counting below
            // is expected under that setting.
            using (var queue = new BackgroundQueue<string>(recorder.Run, new ThreadPoolThreadProvider(), 1, true))
            {
                queue.AddWorkItem("a");
                queue.AddWorkItem("b");
                queue.AddWorkItem("b");
                queue.AddWorkItem("c");
                queue.AddWorkItem("c");
                // One of two requests withdrawn: "b" still runs. Both withdrawn: "c" is cancelled.
                queue.Cancel("b");
                queue.Cancel("c");
                queue.Cancel("c");

                recorder.Open();

                Assert.True(queue.WaitForCompletion(Timeout));
                // b ran once despite two adds; c, cancelled as often as it was added, never ran.
                Assert.Equal(new[] { "a", "b" }, recorder.Ran);
            }
        }

        [Fact]
        public void ThrowingItem_IsReported_AndLaterItemsStillRun()
        {
            var ran = new List<string>();
            var errors = new List<Tuple<string, Exception>>();
            Action<IWorkItem<string>> action = workItem =>
            {
                // The bad item throws before reaching the list, so only good can be recorded.
                if (workItem.Item == "bad")
                {
                    throw new InvalidOperationException("bad item");
                }
                lock (ran)
                {
                    ran.Add(workItem.Item);
                }
            };

            using (var queue = new BackgroundQueue<string>(action))
            {
                queue.WorkItemThrewException += (sender, item, exception) => errors.Add(Tuple.Create(item, exception));

                queue.AddWorkItem("bad");
                queue.AddWorkItem("good");

                // SpinUntil's false on timeout is ignored here; the assertions that follow catch a
                // worker that never finished.
                SpinWait.SpinUntil(() => ran.Count == 1 && queue.JobsInProcessOrAwaiting == 0, Timeout);
                Assert.True(queue.WaitForCompletion(Timeout));
                Assert.Equal(new[] { "good" }, ran);
                // Exactly one report, carrying the item and the exception as thrown, of its exact
                // type.
                var error = Assert.Single(errors);
                Assert.Equal("bad", error.Item1);
                Assert.IsType<InvalidOperationException>(error.Item2);
            }
        }
    }
}
