/*
 * Returns empty labels for a progress bar, meant to be overridden by subclasses. It also gives
 * them helpers: one reaches a progression of a wanted type through layers of decorators, and the
 * others classify a progression status.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Common
{
	/// <summary>
	/// Creates labels for a progression bar, into the export window.
	/// </summary>
	public abstract class DefaultProgressionFormatter : IProgressionFormatter
	{
		#region IProgressionFormatter members

		public virtual string FormatTitle(IProgression progression)
		{
			return string.Empty;
		}

		public virtual string FormatSubtitle(IProgression progression)
		{
			return string.Empty;
		}

		public virtual string FormatProgression(IProgression progression)
		{
			return string.Empty;
		}

		#endregion

		#region utilities

		protected T GetDecorated<T>(IProgression progression) where T : class
		{
			var decorator = progression as IDecorator<IProgression>;
			// Recurses through each IDecorator layer until it reaches a progression that is not a
			// decorator, then casts only that one. If the innermost progression is not a T, the
			// result is null even when an outer decorator is a T.
			return (decorator == null) ? (progression as T) : this.GetDecorated<T>(decorator.Decorated);
		}

		protected bool IsWaiting(ProgressionStatus status)
		{
			return (status == ProgressionStatus.Waiting) || (status == ProgressionStatus.Waiting);
		}

		protected bool IsCancelled(ProgressionStatus status)
		{
			return (status == ProgressionStatus.Cancelled) || (status == ProgressionStatus.Cancelled);
		}

		protected bool IsFinished(ProgressionStatus status)
		{
			// Both Finished and Error count as finished, so an errored progression is treated as
			// done.
			return (status == ProgressionStatus.Finished) || (status == ProgressionStatus.Error);
		}

		#endregion
	}
}
