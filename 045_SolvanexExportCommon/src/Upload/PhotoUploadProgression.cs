/*
 * Combines two progressions for an upload of many photos. The item counts come from the items
 * progression, while the current value, maximum, status, error and elapsed time come from the
 * global one. The constructor subscribes to the global progression's three change events and
 * re-raises each through this object's own events. The original sender is passed on unchanged, so
 * listeners see the global progression as the sender. Dispose removes those subscriptions; until
 * it is called, the global progression keeps a reference to this object. No events from the items
 * progression are forwarded.
 */
using System;

using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Common.Upload
{
	using Exception = System.Exception;

	/// <summary>
	/// Handles the progression of an upload of many photos.
	/// </summary>
	public class PhotoUploadProgression : ITimedProgression, IDisposable, IMultipleProgression
	{
		#region members

		/// <summary>
		/// Source of every IProgression and ITimedProgression value and of every forwarded event.
		/// </summary>
		private readonly ITimedProgression globalProgression;

		/// <summary>
		/// Read only for the three counts; its change events are never subscribed.
		/// </summary>
		private readonly IMultipleProgression itemsProgression;

		#endregion

		#region initialization

		internal PhotoUploadProgression(ITimedProgression globalProgression, IMultipleProgression itemsProgression)
		{
			if (globalProgression == null)
			{
				throw new ArgumentNullException("globalProgression");
			}
			if (itemsProgression == null)
			{
				throw new ArgumentNullException("itemsProgression");
			}

			this.globalProgression = globalProgression;
			this.itemsProgression = itemsProgression;

			// Runs after both fields are checked and set, because the handlers are attached to
			// globalProgression.
			RegisterEvents();
		}

		public void Dispose()
		{
			// Only detaches the handlers; neither wrapped progression is disposed.
			UnregisterEvents();
		}

		#endregion

		#region IMultipleProgression Members

		public int ProgressionCount
		{
			get { return this.itemsProgression.ProgressionCount; }
		}

		public int FinishedCount
		{
			get { return this.itemsProgression.FinishedCount; }
		}

		public int FinishedWithoutErrorsCount
		{
			get { return this.itemsProgression.FinishedWithoutErrorsCount; }
		}

		#endregion

		#region IProgression Members

		public double Current
		{
			get { return this.globalProgression.Current; }
		}

		public double Maximum
		{
			get { return this.globalProgression.Maximum; }
		}

		public event ProgressionChangedHandler ProgressionCurrentChanged;

		public event ProgressionChangedHandler ProgressionMaximumChanged;

		public ProgressionStatus Status
		{
			get { return this.globalProgression.Status; }
		}

		public event ProgressionStatusChangedHandler ProgressionStatusChanged;

		public Exception Error
		{
			get { return this.globalProgression.Error; }
		}

		#endregion

		#region ITimedProgression Members

		public TimeSpan ElapsedTime
		{
			get { return this.globalProgression.ElapsedTime; }
		}

		#endregion

		#region helpers

		private void RegisterEvents()
		{
			this.globalProgression.ProgressionCurrentChanged += this.RaiseCurrentChanged;
			this.globalProgression.ProgressionMaximumChanged += this.RaiseMaximumChanged;
			this.globalProgression.ProgressionStatusChanged += this.RaiseStatusChanged;
		}

		private void UnregisterEvents()
		{
			this.globalProgression.ProgressionCurrentChanged -= this.RaiseCurrentChanged;
			this.globalProgression.ProgressionMaximumChanged -= this.RaiseMaximumChanged;
			this.globalProgression.ProgressionStatusChanged -= this.RaiseStatusChanged;
		}

		private void RaiseCurrentChanged(IProgression sender, double value)
		{
			// The handler is copied to a local first, so an unsubscribe on another thread between
			// the null check and the call cannot leave it null.
			ProgressionChangedHandler handler = this.ProgressionCurrentChanged;
			if (handler != null)
			{
				handler(sender, value);
			}
		}

		private void RaiseMaximumChanged(IProgression sender, double value)
		{
			ProgressionChangedHandler handler = this.ProgressionMaximumChanged;
			if (handler != null)
			{
				handler(sender, value);
			}
		}

		private void RaiseStatusChanged(IProgression sender, ProgressionStatus status)
		{
			ProgressionStatusChangedHandler handler = this.ProgressionStatusChanged;
			if (handler != null)
			{
				handler(sender, status);
			}
		}

		#endregion
	}
}
