/*
 * Runs corrections on one file-backed item in the background and reports progress, errors, EXIF
 * data and completion through events. Process creates a PreviewToken, which queues itself on one
 * of two static background queues chosen by the preview's priority. The worker then processes the
 * quick preview, reads the cached image, creates the Agent once per Preview, applies a CAF
 * profile, and runs a Prepare pass and then an All pass of PreviewAgentRunner over the registered
 * correction groups. Shared state such as the agent, profile, cached image and group list is
 * guarded by separate locks. Where two are nested, processingLock is always taken before the
 * correctionGroups list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Preview.QuickPreview;
using Solvanex.Preview.Interfaces.Caches;
using PelveNex;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.Preview
{
	using Services = PelveNex.Extensibility.Services;
	[DebuggerDisplay(@"Source={((IDopFileSource)sourceItem.Source).FullPath,nq}, Groups={correctionGroups.Count}", Name = "Preview")]
	internal class Preview : IPreview, IDisposable
	{
		#region Internal Class

		/// <summary>
		/// One processing request. Its constructor hooks the token to the preview's cancel and
		/// delete events and enqueues it. Cancel detaches those hooks and withdraws the token from
		/// both queues.
		/// </summary>
		private class PreviewToken : IPreviewToken
		{
			#region Static Methods

			/// <summary>
			/// The services and queues are static, so every Preview shares them. Only Normal and
			/// BelowNormal have a queue, so the dictionary lookup in the constructor throws for any
			/// other priority.
			/// </summary>
			static PreviewToken()
			{
				PreviewQualityController = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPreviewQualityController>();
				ProfilesCache = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IProfilesCache>();

				AsyncPreviews = new Dictionary<PreviewPriority, BackgroundQueue<PreviewToken>>();
				AsyncPreviews.Add(PreviewPriority.Normal, new BackgroundQueue<PreviewToken>(AsyncLoadPreview, new StandardThreadProvider(ThreadPriority.Normal, 5000), 2, true));
				AsyncPreviews.Add(PreviewPriority.BelowNormal, new BackgroundQueue<PreviewToken>(AsyncLoadPreview, new StandardThreadProvider(ThreadPriority.BelowNormal, 5000), 1, true));
			}

			/// <summary>
			/// Runs on a queue thread. Each early return still reaches the outer finally, which
			/// detaches the token's handlers, raises PreviewProcessed and clears IsProcessing.
			/// </summary>
			private static void AsyncLoadPreview(IWorkItem<PreviewToken> previewToken)
			{
				Preview preview = previewToken.Item.preview;
				try
				{
					// This is set before the cancellation check, so even a cancelled token raises
					// the processing status true and then false, and raises PreviewProcessed.
					preview.IsProcessing = true;
					if (previewToken.IsCancelled)
					{
						return;
					}

					#region Load image

					IImage sourceImage;
					// The quick preview is created lazily by the QuickPreview getter. It is
					// processed under processingLock so it never overlaps another token's
					// correction passes.
					lock (preview.processingLock)
					{
						// process preview
						IQuickPreviewGenerator asQuickPreviewGenerator = preview.QuickPreview as IQuickPreviewGenerator;
						if (asQuickPreviewGenerator != null)
						{
							asQuickPreviewGenerator.ProcessPreview();
						}
					}

					try
					{
						// LoadImage returns false when the item has no source or the cache has no
						// image yet; the token then ends without running any corrections.
						if (!LoadImage(preview, out sourceImage))
						{
							return;
						}
					}
					catch (Exception ex)
					{
						PreviewLogExtension.Preview(Log.Helper).Trace(ex, "Failed to load image in PreviewToken");
						preview.OnPreviewError(ex);
						return;
					}

					#endregion

					// The agent is built from the first image loaded and reused by later tokens.
					// loadImageLock keeps this from racing with Dispose, which disposes the agent
					// under the same lock.
					lock (preview.loadImageLock)
					{
						if (previewToken.IsCancelled)
						{
							return;
						}

						if (preview.agent == null)
						{
							preview.agent = new Agent(sourceImage);
							if (previewToken.IsCancelled)
							{
								return;
							}
						}
					}

					lock (preview.processingLock)
					{
						// Only the second cancel handler sets this back to true, and only while a
						// runner is still active.
						preview.isPreviewCancelled = false;
						// Handlers attached to the token's Cancelled event block on this event
						// until the current phase signals it. A cancel request therefore waits for
						// the phase in progress to end.
						var mre = new ManualResetEventSlim(false);
						Action<IWorkItem<PreviewToken>> cancelWait = null;
						try
						{
							// prepare for cancel
							cancelWait = w =>
							{
								// treat previews load as mutually exclusives
								// | preview1 prepare | preview2 prepare |
								// mutex
								mre.Wait();
							};
							previewToken.Cancelled += cancelWait;

							// Checking again after subscribing catches a cancellation that
							// happened before the handler was attached.
							if (previewToken.IsCancelled)
							{
								previewToken.Cancelled -= cancelWait;
								return;
							}

							#region Caf profile

							SetCafProfile(preview);

							#endregion

							// Set followed by Reset releases anyone waiting on the profile phase
							// and rearms the event for the runner phases.
							previewToken.Cancelled -= cancelWait;
							mre.Set();
							mre.Reset();

							// pre analysis
							PreviewAgentRunner runner = null;
							var runnerLock = new object();
							var runnerDone = false;
							// The handler cancels the runner only while runnerDone is false. Both
							// are read under runnerLock, so it never cancels a runner that the
							// finally blocks have already disposed.
							cancelWait = w =>
							{
								if (runner != null)
								{
									lock (runnerLock)
									{
										if (!runnerDone)
										{
											PreviewLogExtension.Preview(Log.Helper).Trace("Preview cancel request");
											preview.isPreviewCancelled = true;
											runner.Cancel();
										}
									}

									// mutex
									mre.Wait();
								}
							};

							previewToken.Cancelled += cancelWait;
							if (previewToken.IsCancelled)
							{
								previewToken.Cancelled -= cancelWait;
								preview.SourceItem.ItemDeleting -= previewToken.Item.SourceItemDeleting;
								return;
							}

							try
							{
								// The runner is swapped under runnerLock so the cancel handler
								// sees either the finished runner or the new one with runnerDone
								// false.
								lock (runnerLock)
								{
									runner = new PreviewAgentRunner(preview.Agent);
									runnerDone = false;
								}
								// SetupAgentRunner returns false when no group scheduled anything,
								// and the Run call is then skipped.
								if (preview.SetupAgentRunner(runner, ScheduleMode.Prepare, previewToken.Item.qualityMode))
								{
									runner.Run();
								}
							}
							finally
							{
								// The runner is marked done and disposed even when Run throws.
								lock (runnerLock)
								{
									runnerDone = true;
									runner.Dispose();
								}
							}

							if (previewToken.IsCancelled)
							{
								previewToken.Cancelled -= cancelWait;
								preview.SourceItem.ItemDeleting -= previewToken.Item.SourceItemDeleting;
								return;
							}

							// render analysis
							try
							{
								// The second pass schedules everything and forwards progress and
								// step changes to the token's progression, which mirrors them onto
								// the preview.
								lock (runnerLock)
								{
									runner = new PreviewAgentRunner(preview.agent);
									runnerDone = false;
								}
								if (preview.SetupAgentRunner(runner, ScheduleMode.All, previewToken.Item.qualityMode))
								{
									runner.ProgressChanged += (current, max) => { previewToken.Item.progression.Progression = (uint) Math.Round(current/max*100); };
									runner.StepChanged += (step) => { previewToken.Item.progression.Step = step; };
									runner.Run();
								}
							}
							finally
							{
								lock (runnerLock)
								{
									runnerDone = true;
									runner.Dispose();
								}
							}
						}
						catch (Exception ex)
						{
							preview.OnPreviewError(ex);
						}
						finally
						{
							previewToken.Cancelled -= cancelWait;
							mre.Set();
						}
					}
				}
				finally
				{
					preview.SourceItem.ItemDeleting -= previewToken.Item.SourceItemDeleting;
					preview.PreviewCancelling -= previewToken.Item.Cancel;
					previewToken.Item.progression.ProgressionChanged -= previewToken.Item.UpdatePreviewProgression;
					preview.OnPreviewProcessed();
					preview.IsProcessing = false;
				}
			}

			/// <summary>
			/// If the source is missing, has no installed CAF, or its metadata disallows the body,
			/// the profile field is cleared. Otherwise the profile comes from the cache and is
			/// applied to the agent only after it validates against the cached image. The result is
			/// stored even when it is null or failed validation.
			/// </summary>
			private static void SetCafProfile(Preview preview)
			{
				var sourceItem = (IDopFileSource) preview.SourceItem.Source;
				if (sourceItem == null || !sourceItem.HasInstalledCaf || !sourceItem.Metadata.IsBodyAllowed)
				{
					// profile bad or useless
					preview.profile = null;
				}
				else
				{
					// load caf
					var profile = ProfilesCache.GetProfile(sourceItem.CafId, false);
					if (profile == null)
					{
						PreviewLogExtension.Preview(Log.Helper).Warn("Unable to find profile for caf: {0}", sourceItem.CafId);
					}
					else
					{
						profile.LoadData();
						if (!profile.ValidateImage(preview.cachedImage.Image))
						{
							PreviewLogExtension.Preview(Log.Helper).Warn("Image is not validated against caf: {0}", sourceItem.CafId);
						}
						else
						{
							preview.agent.SetProfile(profile);
						}
					}

					// release old
					if (preview.profile != null && preview.profile != profile)
					{
						ProfilesCache.ReleaseProfile(preview.profile);
					}

					// store
					preview.profile = profile;
				}
			}

			/// <summary>
			/// The lock on cachedImage is the same one Dispose holds while releasing the image, so
			/// reading and releasing never overlap.
			/// </summary>
			private static bool LoadImage(Preview preview, out IImage image)
			{
				image = null;

				var sourceItem = (IDopFileSource) preview.sourceItem.Source;
				if (sourceItem == null)
				{
					return false;
				}

				var path = sourceItem.FullPath;
				lock (preview.cachedImage)
				{
					// get image
					image = preview.cachedImage.Image;
					if (image == null)
						return false;

					// Update exif
					if (ImageIO.Instance.GetFileFormat(path) != FileFormat.FileFormatUnknown)
					{
						preview.OnExifLoaded(image.Exif);
					}

					return true;
				}
			}

			private void UpdatePreviewProgression(IProgression previewProgression)
			{
				preview.progression.Progression = previewProgression.Progression;
				preview.progression.Step = previewProgression.Step;
			}

			/// <summary>
			/// Deleting the source item cancels this token; the cancel arguments are left
			/// untouched.
			/// </summary>
			private void SourceItemDeleting(IDopItem deletingItem, System.ComponentModel.CancelEventArgs args)
			{
				Cancel();
			}

			#endregion

			#region Fields

			private static readonly IPreviewQualityController PreviewQualityController;

			private static readonly IProfilesCache ProfilesCache;

			private static readonly Dictionary<PreviewPriority, BackgroundQueue<PreviewToken>> AsyncPreviews;

			private readonly Preview preview;

			private readonly PreviewProgression progression;

			/// <summary>
			/// Captured once at construction, so later changes to the controller's mode do not
			/// affect a token that is already queued.
			/// </summary>
			private readonly QualityMode qualityMode;

			#endregion

			#region Contructors

			public PreviewToken(Preview preview)
			{
				this.preview = preview;
				progression = new PreviewProgression();

				// progression
				progression.ProgressionChanged += UpdatePreviewProgression;
				this.preview.SourceItem.ItemDeleting += SourceItemDeleting;
				this.preview.PreviewCancelling += Cancel;

				// get quality
				qualityMode = PreviewQualityController.Mode;

				// check if the preview has been disposed
				if (this.preview.IsPreviewDisposing)
				{
					// remove our handlers
					this.preview.PreviewCancelling -= Cancel;
					this.preview.SourceItem.ItemDeleting -= SourceItemDeleting;
					return;
				}

				// add to preview queue
				AsyncPreviews[preview.PreviewPriority].AddWorkItem(this);
			}

			#endregion

			#region Properties

			public IPreview Preview
			{
				get { return preview; }
			}

			public IProgression Progression
			{
				get { return progression; }
			}

			#endregion

			#region IPreviewToken Members

			/// <summary>
			/// Reached directly, through the preview's PreviewCancelling event, or through the
			/// item's ItemDeleting event. The token is cancelled in both queues because it is not
			/// tracked by priority here.
			/// </summary>
			public void Cancel()
			{
				// remove our handlers
				progression.ProgressionChanged -= UpdatePreviewProgression;
				preview.PreviewCancelling -= Cancel;
				preview.SourceItem.ItemDeleting -= SourceItemDeleting;

				// cancel task
				AsyncPreviews.Select(c => c.Value).ForEach(c => c.Cancel(this));
			}

			/// <summary>
			/// The queues are static, so this cancels queued work for every Preview, not only one.
			/// </summary>
			public static void CancelAll()
			{
				AsyncPreviews.Select(c => c.Value).ForEach(c => c.CancelAll());
			}

			#endregion
		}

		#endregion

		#region Fields

		private static readonly IPreviewImagesCache ImagesCache = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPreviewImagesCache>();

		private static readonly ICorrectionSettingsService CorrectionSettingsService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<ICorrectionSettingsService>();

		/// <summary>
		/// The list also serves as its own lock object.
		/// </summary>
		private readonly List<ICorrectionGroup> correctionGroups = new List<ICorrectionGroup>();

		private readonly IQuickPreviewFactory quickpreviewFactory;

		private readonly IDopItem sourceItem;

		private readonly PreviewProgression progression = new PreviewProgression();

		private readonly PreviewPriority previewPriority;

		// Lock object
		private readonly object loadImageLock = new object();

		/// <summary>
		/// Serializes quick preview processing, the profile and runner phases, group removal and
		/// disposal.
		/// </summary>
		private readonly object processingLock = new object();
		private readonly object quickPreviewLock = new object();
		private readonly ICachedImage cachedImage;

		private readonly IDopUri imageUri;

		private Agent agent;

		private IQuickPreview quickPreview;

		private IProfile profile;

		private bool isProcessing;

		private bool isPreviewCancelled;

		private bool isPreviewDisposing;

		#endregion

		#region Constructors

		/// <summary>
		/// The cached image is fetched once, through a URI built from the cache scheme and the file
		/// path at construction time. Dispose releases it through that same URI.
		/// </summary>
		internal Preview(IDopItem sourceItem, PreviewPriority previewPriority, IQuickPreviewFactory quickPreviewFactory)
		{
			if (sourceItem == null)
			{
				throw new ArgumentNullException("sourceItem");
			}
			if (!(sourceItem.Source is IDopFileSource))
			{
				throw new InvalidCastException("item Source must be a IDopFileSource");
			}
			if (!(Enum.IsDefined(typeof (PreviewPriority), previewPriority)))
			{
				throw new ArgumentException("Invalid PreviewMode");
			}
			if (quickPreviewFactory == null)
			{
				throw new ArgumentNullException("quickPreviewFactory");
			}
			quickpreviewFactory = quickPreviewFactory;

			this.previewPriority = previewPriority;
			this.sourceItem = sourceItem;
			this.sourceItem.SourceChanged += SourceItemSourceChanged;

			string filePath = ((IDopFileSource) this.sourceItem.Source).FullPath;
			imageUri = new DopUri(ImagesCache.Scheme, filePath);
			cachedImage = ImagesCache.GetImage(imageUri);
		}

		/// <summary>
		/// When the source changes, all groups are removed and disposed. The loop walks a copy
		/// because RemoveCorrectionGroup changes the list; the nested locks are reentrant.
		/// </summary>
		private void SourceItemSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
		{
			lock (processingLock)
			{
				lock (correctionGroups)
				{
					foreach (ICorrectionGroup g in new List<ICorrectionGroup>(correctionGroups))
					{
						RemoveCorrectionGroup(g);
					}
				}
			}
		}

		#endregion

		#region Events

		public event Action<IPreview, IExif> ExifLoaded;

		public event PreviewProcessedHandler PreviewProcessed;

		public event Action<bool> PreviewProcessingStatusChanged;

		public event PreviewErrorHandler PreviewError;

		private event Action PreviewCancelling;

		#endregion

		#region Properties

		public bool IsProcessing
		{
			get { return isProcessing; }
			// The status event fires only on an actual change of value.
			private set
			{
				if (isProcessing != value)
				{
					isProcessing = value;
					OnPreviewProcessingStatusChanged(isProcessing);
				}
			}
		}

		public Exception PreviewException { get; set; }

		public IDopItem SourceItem
		{
			get { return sourceItem; }
		}

		public IProgression Progression
		{
			get { return progression; }
		}

		internal Agent Agent
		{
			get { return agent; }
		}

		internal Size SourceImageCroppedSize
		{
			get
			{
				var img = cachedImage.Image;
				return new Size((int) img.WidthCropped, (int) img.HeightCropped);
			}
		}

		internal PreviewPriority PreviewPriority
		{
			get { return previewPriority; }
		}

		public IQuickPreview QuickPreview
		{
			get
			{
				// The quick preview is created by the factory on first access only.
				lock (quickPreviewLock)
				{
					if (quickPreview == null)
					{
						quickPreview = quickpreviewFactory.GetQuickPreview(sourceItem, PreviewPriority);
					}
				}
				return quickPreview;
			}
		}

		internal bool IsPreviewCancelled
		{
			get { return isPreviewCancelled; }
		}

		internal bool IsPreviewDisposing
		{
			get { return isPreviewDisposing; }
			// Setting this to true raises PreviewCancelling, which cancels every live token of
			// this preview.
			private set
			{
				isPreviewDisposing = value;
				if (isPreviewDisposing)
				{
					OnPreviewCancelling();
				}
			}
		}

		#endregion

		#region Internal Methods

		internal static void CancelAll()
		{
			PreviewToken.CancelAll();
		}

		/// <summary>
		/// Works on a snapshot of the groups and keeps only those whose QualityMode flags are all
		/// set in qualityMode. Groups sharing the same settings and filter instances share one
		/// cloned settings object and one validation. For groups A and B sharing a pair and C with
		/// another pair, A's loop sets up A and B together, B's loop sets up nothing, and C is set
		/// up alone. The method returns true if any group scheduled work.
		/// </summary>
		private bool SetupAgentRunner(PreviewAgentRunner agentRunner, ScheduleMode scheduleMode, QualityMode qualityMode)
		{
			bool scheduled = false;
			IEnumerable<ICorrectionGroup> correctionGroups;
			lock (this.correctionGroups)
			{
				correctionGroups = this.correctionGroups.ToArray();
			}
			correctionGroups = correctionGroups.Where(x => qualityMode.HasFlag(x.QualityMode));
			var alreadySetupGroup = new List<CorrectionGroup>();
			foreach (ICorrectionGroup item in correctionGroups)
			{
				CorrectionGroup group = (CorrectionGroup) item;
				var similarGroups = correctionGroups.Where(g => g.CorrectionSettings == group.CorrectionSettings && g.Filter == group.Filter && !alreadySetupGroup.Contains(g));
				ICorrectionSettings correctionSettings = group.CorrectionSettings.Clone();

				// Retrieve lens and body parameters
				var parameters = CorrectionSettingsService.GetParameters(correctionSettings);

				CorrectionSettingsService.ValidateSettings(parameters, this.SourceItem, ValidatorCompatibility.WhenPreviewProcessingItem);

				// For each correctiongroup involved in the AgentRunner 
				foreach (CorrectionGroup similarGroup in similarGroups)
				{
					scheduled |= similarGroup.SetupAgentRunner(agentRunner, scheduleMode, correctionSettings);
					alreadySetupGroup.Add(similarGroup);
				}
			}
			return scheduled;
		}

		#endregion

		#region Handlers

		private void OnPreviewProcessed()
		{
			var processed = PreviewProcessed;
			if (processed != null)
			{
				processed(this);
			}
		}

		private void OnPreviewProcessingStatusChanged(bool isProcessing)
		{
			var processingStatusChanged = PreviewProcessingStatusChanged;
			if (processingStatusChanged != null)
			{
				processingStatusChanged(isProcessing);
			}
		}

		internal void OnExifLoaded(IExif exif)
		{
			var handler = ExifLoaded;
			if (handler != null)
			{
				handler(this, exif);
			}
		}

		/// <summary>
		/// A stored LoadImageException is never replaced; any other stored error is replaced by the
		/// newer one. Handlers receive the stored exception, so after a LoadImageException a later
		/// engine error is reported as that LoadImageException.
		/// </summary>
		internal void OnPreviewError(Exception exception)
		{
			// check for more severe error
			if (PreviewException == null || !(PreviewException is LoadImageException)) // image is more severe than engine
			{
				PreviewException = exception;
			}

			var processingError = PreviewError;
			if (processingError != null)
			{
				processingError(this, PreviewException);
			}
		}

		private void OnPreviewCancelling()
		{
			var previewCancelling = PreviewCancelling;
			if (previewCancelling != null)
			{
				previewCancelling();
			}
		}

		#endregion

		#region IPreview Members

		/// <summary>
		/// Groups match only on the same settings and filter instances.
		/// </summary>
		public ICorrectionGroup GetCorrectionGroup(ICorrectionSettings settings, ICorrectionFilter filter)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			lock (correctionGroups)
			{
				return correctionGroups.FirstOrDefault(e => e.CorrectionSettings == settings && e.Filter == filter);
			}
		}

		/// <summary>
		/// The lookup and the insert happen under one lock, so a pair gets only one group. An
		/// existing group keeps its original quality mode.
		/// </summary>
		public ICorrectionGroup AddCorrectionGroup(ICorrectionSettings settings, ICorrectionFilter filter, QualityMode qualityMode)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			if (!(filter.CorrectionFilter is IFilter))
			{
				throw new ArgumentException("invalid filter");
			}

			ICorrectionGroup correctionGroup;
			lock (correctionGroups)
			{
				correctionGroup = GetCorrectionGroup(settings, filter);

				if (correctionGroup == null)
				{
					correctionGroup = new CorrectionGroup(this, settings, filter, qualityMode);
					correctionGroups.Add(correctionGroup);
				}
			}
			return correctionGroup;
		}

		/// <summary>
		/// Returns false for a group not in the list, including any object that is not a
		/// CorrectionGroup. processingLock keeps a removal from overlapping a running pass.
		/// </summary>
		public bool RemoveCorrectionGroup(ICorrectionGroup correctionGroup)
		{
			lock (processingLock)
			{
				lock (correctionGroups)
				{
					if (!(correctionGroups.Remove(correctionGroup as CorrectionGroup)))
					{
						return false;
					}

					((CorrectionGroup) correctionGroup).Dispose();
					return true;
				}
			}
		}

		/// <summary>
		/// Each call returns a new token.
		/// </summary>
		public IPreviewToken Process()
		{
			return new PreviewToken(this);
		}

		public void Cancel()
		{
			OnPreviewCancelling();
		}

		public PelveNex.Color? PickColor(uint x, uint y, uint radius, IColorSpace destColorSpace)
		{
			if (Agent != null)
			{
				PelveNex.Color color;
				uint width;
				Agent.GetSourceImage().GetColorAtPoint(x, y, radius, destColorSpace, out color, out width);
				return color;
			}
			return null;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The quick preview is disposed first, outside processingLock. The rest waits for any
		/// running processing phase, then cancels this preview's tokens, clears the processed,
		/// status and error events, and releases groups, image, agent and profile.
		/// </summary>
		public void Dispose()
		{
			DisposeQuickPreview();

			lock (processingLock)
			{
				IsPreviewDisposing = true;

				PreviewError = null;
				PreviewProcessed = null;
				PreviewProcessingStatusChanged = null;

				progression.Dispose();

				lock (correctionGroups)
				{
					foreach (var g in new List<ICorrectionGroup>(correctionGroups))
					{
						var correctionGroup = (CorrectionGroup) g;
						RemoveCorrectionGroup(correctionGroup);
					}
				}

				// release image!
				lock (cachedImage)
				{
					ImagesCache.ReleaseImage(imageUri);
				}

				lock (loadImageLock)
				{
					if (agent != null)
					{
						agent.Dispose();
						agent = null;
					}
				}

				if (profile != null)
				{
					// The profile goes back to the same cache module the token obtained it from.
					var profilesCache = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IProfilesCache>();
					profilesCache.ReleaseProfile(profile);
					profile = null;
				}

				sourceItem.SourceChanged -= SourceItemSourceChanged;
			}
		}

		public void DisposeQuickPreview()
		{
			lock (quickPreviewLock)
			{
				var asDisposable = quickPreview as IDisposable;
				if (asDisposable != null)
				{
					asDisposable.Dispose();
				}
			}
		}

		#endregion
	}
}
