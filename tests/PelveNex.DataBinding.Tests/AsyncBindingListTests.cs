using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PelveNex.DataBinding.AsyncBindings;
using PelveNex.DataBinding.Bindings;
using Xunit;

namespace PelveNex.DataBinding.Tests
{
    public class AsyncBindingListTests
    {
        public class NumberItem : BaseBindingItem
        {
            public NumberItem(int value)
            {
                Value = value;
            }

            public int Value { get; private set; }

            public override int CompareTo(BaseBindingItem other)
            {
                return Value.CompareTo(((NumberItem)other).Value);
            }

            public override bool Equals(BaseBindingItem other)
            {
                return other is NumberItem && ((NumberItem)other).Value == Value;
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        // The lists are not disposed: Dispose drops the affinity's job list while its job still
        // runs, and the job then fails when it removes itself (see the report).

        [Fact]
        public void ItemsAddedBeforeLoadingAreLoadedOnAJobAndInsertedInSortedOrder()
        {
            var list = new AsyncBindingList<NumberItem>("sorted-" + Guid.NewGuid(), 1);
            var notices = 0;
            list.ListChanged += (s, e) => Interlocked.Increment(ref notices);

            foreach (var value in new[] { 5, 1, 4, 2, 3 })
            {
                list.Add(new NumberItem(value));
            }
            // Not loaded yet: the items wait in the load queue, not in the list.
            WaitFor(() => list.Count == 5 && list.BindingState == eBindingState.Idle);

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list.Select(i => i.Value).ToArray());
            Assert.True(list.All(i => i.BindingItemState.IsLoaded));
            WaitFor(() => notices > 0);
            Assert.True(notices > 0);
        }

        [Fact]
        public void AFilterThatRejectsAnItemKeepsItOutOfTheList()
        {
            var list = new AsyncBindingList<NumberItem>("filtered-" + Guid.NewGuid(), 1);
            list.Filters.AddFilter((item, e) => e.Displayable = item.Value % 2 == 0);
            var added = 0;
            list.ItemAdded += item => Interlocked.Increment(ref added);

            for (var value = 1; value <= 6; value++)
            {
                list.Add(new NumberItem(value));
            }
            WaitFor(() => list.Count == 3 && list.BindingState == eBindingState.Idle);
            Thread.Sleep(200);

            Assert.Equal(new[] { 2, 4, 6 }, list.Select(i => i.Value).ToArray());
            Assert.Equal(3, added);
        }

        // Compares slowly, so a job inserting next to it sits under the list lock.
        public class SlowCompareItem : NumberItem
        {
            private readonly ManualResetEventSlim comparing;

            public SlowCompareItem(int value, ManualResetEventSlim comparing)
                : base(value)
            {
                this.comparing = comparing;
            }

            public override int CompareTo(BaseBindingItem other)
            {
                comparing.Set();
                Thread.Sleep(300);
                return base.CompareTo(other);
            }
        }

        [Fact]
        public void DisposeWhileAJobInsertsALoadedItemReturns()
        {
            var list = new AsyncBindingList<NumberItem>("dispose-" + Guid.NewGuid(), 1);
            var comparing = new ManualResetEventSlim();
            list.Add(new SlowCompareItem(1, comparing));
            WaitFor(() => list.Count == 1 && list.BindingState == eBindingState.Idle);

            // The sorted insert compares the listed item with the new one.
            list.Add(new NumberItem(2));
            Assert.True(comparing.Wait(10000));
            var disposer = new Thread(list.Dispose) { IsBackground = true };
            disposer.Start();

            Assert.True(disposer.Join(5000));
        }

        [Fact]
        public void ApplySortOrdersByThePropertyAndRaisesReset()
        {
            var list = new SortableBindingList<NumberItem>();
            foreach (var value in new[] { 2, 9, 4 })
            {
                list.Add(new NumberItem(value));
            }
            ListChangedType? last = null;
            list.ListChanged += (s, e) => last = e.ListChangedType;

            var property = TypeDescriptor.GetProperties(typeof(NumberItem))["Value"];
            ((IBindingList)list).ApplySort(property, ListSortDirection.Descending);

            Assert.Equal(new[] { 9, 4, 2 }, list.Select(i => i.Value).ToArray());
            Assert.Equal(ListChangedType.Reset, last);
            Assert.True(list.IsSorted);
            Assert.Equal(1, list.Find(property, 4));
        }
    }
}
