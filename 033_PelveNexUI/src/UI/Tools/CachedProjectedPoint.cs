/*
 * Wraps a projected point, caching the results of its two coordinate getters and passing every
 * other call straight through. Each entry is keyed by getter name and clamped flag and tagged with
 * the context id it was computed for, so a new context forces a fresh call that overwrites the
 * entry. Successful writes, SetFromSourceCoordinates and Changed events from the wrapped point
 * clear the whole cache. The Changed event is hooked to the wrapped point only while at least one
 * handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
	
	public class CachedProjectedPoint : IProjectedPoint
	{
		#region Fields

		private readonly IProjectedPoint projectedPoint;
		/// <summary>
		/// The tuple holds the context id, the clamped flag, the resulting point and the getter's
		/// return value, so failed lookups are cached as well as successful ones.
		/// </summary>
		private readonly Dictionary<string, Tuple<int, bool, Point, bool>> cache;
		/// <summary>
		/// Counts attached Changed handlers: the first add subscribes to the wrapped point, and the
		/// remove that brings the count back to zero unsubscribes.
		/// </summary>
		private long changedEventSubscriptionCounter;
		private delegate bool GetCoordinatesMethod(IProjectionContext context, bool clamped, out Point point);

		#endregion

		#region Constructors

		public CachedProjectedPoint([NotNull] IProjectedPoint projectedPoint)
		{
			this.projectedPoint = projectedPoint;
			cache = new Dictionary<string, Tuple<int, bool, Point, bool>>();
		}

		#endregion

        #region IProjectedPoint Implementation 

        public event Action Changed
		{
			add
			{
				this.changed += value;
				if (System.Threading.Interlocked.Increment(ref this.changedEventSubscriptionCounter) == 1)
					this.projectedPoint.Changed += this.OnProjectedPointChanged;
			}
			remove
			{
				if (System.Threading.Interlocked.Decrement(ref this.changedEventSubscriptionCounter) == 0)
					this.projectedPoint.Changed -= this.OnProjectedPointChanged;

				this.changed -= value;
			}
		}

		public bool IsInImage(IProjectionContext context)
		{
			return this.projectedPoint.IsInImage(context);
		}

		public void SetFromSourceCoordinates(NormalizedPoint sourcePoint)
		{
			this.projectedPoint.SetFromSourceCoordinates(sourcePoint);
			// Cleared every time, because this setter reports no success flag.
			this.InvalidateCache();
		}

		public NormalizedPoint GetInSourceCoordinates(bool clamped)
		{
			return this.projectedPoint.GetInSourceCoordinates(clamped);
		}

		public bool TryComputeOutputAbsoluteCoordinates(IProjectionContext context, Point inputPoint, bool clamp, out Point outputPoint)
		{
			return this.projectedPoint.TryComputeOutputAbsoluteCoordinates(context, inputPoint, clamp, out outputPoint);
		}

		public bool TrySetFromOutputAbsoluteCoordinates(Point outputAbsoluteCoordinates, IProjectionContext context)
		{
			var IsCoordinatesSet = this.projectedPoint.TrySetFromOutputAbsoluteCoordinates(outputAbsoluteCoordinates, context);
			if (IsCoordinatesSet)
				this.InvalidateCache();

			return IsCoordinatesSet;
		}

		public bool TrySetFromInputAbsoluteCoordinates(Point inputAbsoluteCoordinates, IProjectionContext context)
		{
			var IsCoordinatesSet = this.projectedPoint.TrySetFromInputAbsoluteCoordinates(inputAbsoluteCoordinates, context);
			if (IsCoordinatesSet)
				this.InvalidateCache();

			return  IsCoordinatesSet;
		}

		public bool TryGetInInputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point)
		{
			// The name string serves as the cache category, which keeps input and output results
			// apart.
			return GetCoordinates(context, clamped, out point, this.projectedPoint.TryGetInInputAbsoluteCoordinates, "TryGetInInputAbsoluteCoordinates");
		}

		public bool TryGetInOutputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point)
		{
			return GetCoordinates(context, clamped, out point, this.projectedPoint.TryGetInOutputAbsoluteCoordinates, "TryGetInOutputAbsoluteCoordinates");
		}

		#endregion

		#region Events

		private event global::System.Action changed;

		#endregion

		#region Methods

		/// <summary>
		/// Clears the cache before notifying, so handlers that read coordinates get fresh values.
		/// </summary>
		private void OnProjectedPointChanged()
		{
			InvalidateCache();

			if (this.changed != null)
				this.changed();
		}

		private bool GetCoordinates(IProjectionContext context, bool clamped, out Point point, GetCoordinatesMethod getCoordinates, [System.Runtime.InteropServices.Optional] string caller)
		{
			// The getter runs inside the lock, so concurrent readers of this point wait for it;
			// the helpers' own locks re-enter the same monitor on this thread.
			lock (this.cache)
			{
				bool result;
				if (!TryGetFromCache(caller, context, clamped, out point, out result))
					result = SetInCache(caller, getCoordinates, context, clamped, out point);

				return result;
			}
		}

		private bool TryGetFromCache(string cacheCategory, IProjectionContext context, bool clamped, out Point point, out bool result)
		{
			lock (this.cache)
			{
				Tuple<int, bool, Point, bool> cachedValues;
				// A hit needs the key to match, the stored clamped flag to match and the entry to
				// belong to the current context id; an entry from another context counts as a
				// miss.
				if (cache.TryGetValue(ComputeCacheKey(cacheCategory, clamped), out cachedValues) &&
					cachedValues.Item1 == context.ContextId && cachedValues.Item2 == clamped)
				{
					point = cachedValues.Item3;
					result = cachedValues.Item4;
					return true;
				}

				point = new Point();
				result = false;
				return false;
			}
		}

		private bool SetInCache(string cacheCategory, GetCoordinatesMethod getCoordinates, IProjectionContext context, bool clamped, out Point point)
		{
			lock (this.cache)
			{
				var result = getCoordinates(context, clamped, out point);
				var cachedValue = new Tuple<int, bool, Point, bool>(context.ContextId, clamped, point, result);
				cache[ComputeCacheKey(cacheCategory, clamped)] = cachedValue;
				return result;
			}
		}

		private string ComputeCacheKey(string cacheCategory, bool clamped)
		{
			// A bool concatenates as True or False, so a key looks like
			// TryGetInOutputAbsoluteCoordinatesTrue, giving at most four entries.
			return cacheCategory + clamped;
		}

		private void InvalidateCache()
		{
			lock (this.cache)
			{
				cache.Clear();
			}
		}

		#endregion
	}
}
