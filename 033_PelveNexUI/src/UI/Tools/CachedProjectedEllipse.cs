/*
 * Adds a one-entry cache to ellipse projection: the last successful result is reused for as long
 * as both the projection context id and the ellipse's computed hash stay the same.
 */
using System.Windows;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.UI.Extensions;
using PelveNex.UI.UI.ZoomManager;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
	
	public class CachedProjectedEllipse : ProjectedEllipse
	{
		#region Fields

		private INormalizedEllipse previousNormalizedEllipse;
		/// <summary>
		/// -1 marks an empty cache; the null check on the stored ellipse still stops a first call
		/// from hitting the cache when a context id is -1.
		/// </summary>
		private int previousContextId = -1;
		private int previousEllipseHash = -1;

		#endregion

		#region Constructors

		public CachedProjectedEllipse(INormalizedEllipse normalizedEllipse, ZoomManager.ZoomManager zoomManager)
			: base(normalizedEllipse, zoomManager)
		{
		}

		#endregion

		#region ProjectedEllipse Overrides

		protected override bool TryGetNormalizedEllipse(IProjectionContext projectionContext, out INormalizedEllipse projectedNormalizedEllipse)
		{	
			int newEllipseHash = normalizedEllipse.ComputeHashCode();
			if (projectionContext.ContextId == previousContextId && newEllipseHash == previousEllipseHash && previousNormalizedEllipse != null)
			{
				projectedNormalizedEllipse = previousNormalizedEllipse;
				return true;
			}

			bool result = base.TryGetNormalizedEllipse(projectionContext, out projectedNormalizedEllipse);
			// Only successes are stored, so a failed projection is tried again on every call and
			// leaves the last good entry in place.
			if (result)
			{
				previousNormalizedEllipse = projectedNormalizedEllipse;
				previousEllipseHash = newEllipseHash;
				previousContextId = projectionContext.ContextId;
			}
			
			return result;
		}
		#endregion
	}
}
