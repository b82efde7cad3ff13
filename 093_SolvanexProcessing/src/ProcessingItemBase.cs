/*
 * Holds the shared state of a processing item (source, output settings, errors, progression and
 * status) and turns INotifiableProcessingItem calls into state changes, events and virtual hooks
 * for subclasses. Construction wraps and checks the output settings, creates a duration tracker
 * when a factory is given, and registers the source's events. Unregister reverses this by
 * detaching those events and disposing the tracker. The Progression and Status setters act only
 * when the value really changes. The status setter runs the OnStatusChanged hook before raising
 * ProcessingItemStatusChanged, so subclass state is updated before listeners see the event.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using System.Linq;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PostSharp.Patterns.Contracts;

using Solvanex.Processing.Statistics;

using LandeZa.OpticsPro.OutputSettings;


namespace Solvanex.Processing
{
	public abstract class ProcessingItemBase : INotifiableProcessingItem
	{
		#region events

		public event ProcessingItemChangedEventHandler ProcessingItemProgressionChanged;
		public event ProcessingItemStatusChangedEventHandler ProcessingItemStatusChanged;

		#endregion


		#region Fields
		private readonly IProcessingSource processingSource;
		private readonly IEnumerable<IFileOutputSettings> outputSettings;
		/// <summary>
		/// Filled only through RaiseException; nothing here ever clears it, so it keeps every
		/// exception for the item's lifetime.
		/// </summary>
		private readonly List<Exception> errors;
		private readonly IProcessingDuration processingDuration;
		private ProcessingItemStatus status;
		private uint progression;

		#endregion


		#region Constructors

		/// <summary>
		/// processingDurationFactory has no NotNull contract: passing null is allowed and leaves
		/// Durations null.
		/// </summary>
		protected ProcessingItemBase([NotNull] IProcessingSource processingSource, IProcessingDurationFactory processingDurationFactory, [NotNull] IEnumerable<IFileOutputSettings> outputSettings, [NotNull] IProcessingServiceStatistics processingServiceStatistics)
		{
			this.errors = new List<Exception>();
			this.processingSource = processingSource;
			// The emptiness check below runs on the wrapped collection, not on the caller's
			// enumerable.
			this.outputSettings = new LandeZa.OpticsPro.OutputSettings.FileOutputSettingsCollection(outputSettings);

			if (!this.outputSettings.Any())
			{
				throw new ArgumentException("Empty outputSettingsCollection");
			}

			if (processingDurationFactory != null)
			{
				// The factory receives this before any derived constructor body has run, so
				// derived fields are still unset at that point.
				this.processingDuration = processingDurationFactory.Create(this, processingServiceStatistics);
			}


			// This attaches handlers on the source; they stay attached until Unregister is called.
			RegisterEvents();
		}

		#endregion

		#region Properties


		/// <summary>
		///     Gets output settings.
		/// </summary>
		public IEnumerable<IFileOutputSettings> OutputSettings
		{
			get { return outputSettings; }
		}

		public IProcessingDuration Durations
		{
			get { return this.processingDuration; }
		}

		/// <summary>
		///     Gets the processing engine source.
		/// </summary>
		public IProcessingSource ProcessingSource
		{
			get { return processingSource; }
		}


		/// <summary>
		///     Gets the possible errors.
		/// </summary>
		public IEnumerable<Exception> Errors
		{
			get { return errors; }
		}

		/// <summary>
		///     Gets the processing progression value.
		/// </summary>
		public uint Progression
		{
			get { return progression; }
			// Setting the same value again raises no ProcessingItemProgressionChanged event.
			private set
			{
				if (progression != value)
				{
					progression = value;
					OnProcessProgressionChanged();
				}
			}
		}

		/// <summary>
		///     Gets the processing item status.
		/// </summary>
		public ProcessingItemStatus Status
		{
			get { return status; }
			private set
			{
				if (status != value)
				{
					// The field is updated before the hook and the event run, so both see the new
					// value through Status.
					status = value;
					OnStatusChanged(value);
					OnProcessStatusChanged(value);
				}
			}
		}

		/// <summary>
		///     Gets the saved images.
		/// </summary>
		public IDictionary<IFileOutputSettings, string> SavedImages { get; private set; }

		/// <summary>
		///     Gets the entry name.
		/// </summary>
		public string Name
		{
			// Returns the actual item name ( not the source name ) in order to display already all auto suffix rules.
			get { return processingSource.Name; }
		}

		/// <summary>
		///     Gets the image format of the source.
		/// </summary>
		public IProcessingImageFormat ImageFormat
		{
			get { return processingSource.ImageFormat; }
		}

		/// <summary>
		///     Gets the correction settings of the source.
		/// </summary>
		public ICorrectionSettings CorrectionSettings
		{
			// This returns whatever the source holds; in ProcessingSource that is a validated
			// clone taken at construction.
			get { return processingSource.GetSettings(); }
		}

		#endregion


		#region Public methods

		/// <summary>
		/// This is the counterpart of the constructor: it detaches the source events and disposes
		/// the duration tracker.
		/// </summary>
		public void Unregister()
		{
			UnregisterEvents();
			DisposeProcessingDuration();
		}

		#endregion

		#region Private methods

		private void DisposeProcessingDuration()
		{
			// The tracker is disposed only if it implements IDisposable; Durations still returns
			// it afterwards.
			var disposable = this.processingDuration as IDisposable;

			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		private void OnProcessProgressionChanged()
		{
			// Copying the delegate to a local keeps an unsubscribe between the null check and the
			// call from causing a null invocation.
			ProcessingItemChangedEventHandler changedEventHandler = this.ProcessingItemProgressionChanged;

			if (changedEventHandler != null)
			{
				changedEventHandler(this);
			}
		}

		private void OnProcessStatusChanged(ProcessingItemStatus itemStatus)
		{
			ProcessingItemStatusChangedEventHandler statusChangedEventHandler = this.ProcessingItemStatusChanged;

			if (statusChangedEventHandler != null)
			{
				statusChangedEventHandler(this, itemStatus);
			}
		}

		private void RegisterEvents()
		{
			this.processingSource.RegisterEvents();
		}

		private void UnregisterEvents()
		{
			this.processingSource.UnregisterEvents();
		}

		#endregion

		#region Overrides

		/// <summary>
		/// SavedImages is assigned only here, so an override that skips this base call leaves
		/// SavedImages unset.
		/// </summary>
		protected virtual void OnImagesSaved(IDictionary<IFileOutputSettings, string> savedImages)
		{
			this.SavedImages = savedImages;
		}

		protected virtual void OnImagesDeleted(string imageFilepath)
		{

		}

		protected virtual void OnStatusChanged(ProcessingItemStatus newStatus)
		{
		}

		#endregion


		#region Implementation of INotifiableProcessingItem

		/// <summary>
		/// This records the exception without changing the status. CoreExportProcessingItem copies
		/// Errors when the status becomes Error, so exceptions must be raised before that status to
		/// appear on the item.
		/// </summary>
		void INotifiableProcessingItem.RaiseException(Exception e)
		{
			errors.Add(e);
		}

		void INotifiableProcessingItem.RaiseProgressionChanged(uint newProgression)
		{
			Progression = newProgression;
		}

		void INotifiableProcessingItem.RaiseStatusChanged(ProcessingItemStatus itemStatus)
		{
			// This goes through the Status setter, so a repeated status triggers neither the hook
			// nor the event.
			Status = itemStatus;
		}

		/// <summary>
		/// Intentionally does nothing; starting is not tracked in this class.
		/// </summary>
		void INotifiableProcessingItem.RaiseProcessStarted()
		{
		}

		void INotifiableProcessingItem.RaiseImagesSaved(IDictionary<IFileOutputSettings, string> savedImages)
		{
			OnImagesSaved(savedImages);
		}

		void INotifiableProcessingItem.RaiseImageDeleted(string imageFilepath)
		{
			OnImagesDeleted(imageFilepath);
		}



		#endregion
	}
}
