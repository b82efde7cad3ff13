/*
 * Keeps the current customize context, which follows the primary selected item. It also caches one
 * context per source and one source per item. Selection changes go onto a background queue whose
 * handler runs UpdateContext(item), then UpdateContext(source), and finally the Context setter.
 * The setter deinitializes the old context, initializes the new one, moves the event subscriptions
 * across and raises CustomizeContextChanged. Undo, redo and preset application act on the current
 * context. The context is reloaded when the activation service reloads, and processing is
 * requested when the quality mode changes. InitService must run before selection events are heard,
 * and CloseService detaches them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Threading;
using PostSharp.Patterns.Contracts;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    [ServiceInitOrder(1100)]
    [Lazy, Shared]
    internal class CustomizeContextService : ICustomizeContextService
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly IPreviewService previewService;
        private readonly IActivationService activationService;

        /// <summary>
        /// Coming back to a source reuses its context, together with the
        /// CorrectionSettingsController built in that context's constructor.
        /// </summary>
        private readonly Dictionary<ICustomizeContextSource, CustomizeContext> contextsCache;
        /// <summary>
        /// An entry is dropped when its item's source changes. The next lookup then creates a new
        /// DopItemCustomizeContextSource, which keys a new context in contextsCache.
        /// </summary>
        private readonly Dictionary<IDopItem, ICustomizeContextSource> dopItemSourceCache;
        private readonly object contextLock;
        private readonly object lastPreviewLock;
        private readonly BackgroundQueue<PrimarySelectedItemChangedEventArgs> selectedItemChangedQueue;

        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly IPreviewQualityController previewQualityController;

        /// <summary>
        /// An extra preview held for the current primary item. It is released on the next item
        /// update.
        /// </summary>
        private IPreview lastPreview;
        private ICustomizeContext context;
        private bool isContextChangedEventEnabled;
        private ICustomizeContextSource currentContextSource;

        private volatile bool isDisposed;

        #region ICustomizeContextService implementation
        public event CustomizeContextChangedHandler CustomizeContextChanged;

        public ICustomizeContext Context
        {
            get { return context; }
            private set
            {
                // The old value is captured for the change event, which is raised outside the
                // lock.
                var oldContext = context;

                lock (contextLock)
                {
                    // Setting the same context neither reinitializes it nor raises the event.
                    if (context == value)
                    {
                        return;
                    }
                    // The old context is torn down before the new one is initialized, so its
                    // preview is released first.
                    if (context != null)
                    {
                        ((CustomizeContext)context).ItemSourceChanged -= ItemSourceChanged;
                        ((CustomizeContext)context).Source.RotationChanged -= OnSourceRotationChanged;
                        ((CustomizeContext)context).Deinitialize();
                    }
                    context = value;
                    if (context != null)
                    {
                        ((CustomizeContext)context).Initialize();
                        ((CustomizeContext)context).ItemSourceChanged += ItemSourceChanged;
                        ((CustomizeContext)context).Source.RotationChanged += OnSourceRotationChanged;
                    }
                }

                // No event is raised before the service locator is ready or after CloseService.
                if (!PelveNex.Extensibility.ServiceLocatorInitializer.IsInitialized || isDisposed)
                {
                    return;
                }
                RaiseCustomizeContextChanged(oldContext, context);
            }
        }

        public bool IsContextChangedEventEnabled
        {
            get { return isContextChangedEventEnabled; }
            set
            {
                if (value != isContextChangedEventEnabled)
                {
                    isContextChangedEventEnabled = value;

                    // Turning the event back on queues an update for the current primary item.
                    // Turning it off does not clear pending work.
                    if (isContextChangedEventEnabled)
                    {
                        RaiseContextChangedEvent();
                    }
                }
            }
       }
        #endregion

        #region Private methods
        private void OnSourceRotationChanged()
        {
            this.Context.RequestProcessing();
        }

        private void ItemSourceChanged(IDopSource newSource)
        {
            if (newSource != null)
            {
                // When OnSourceChanged has already dropped the cached source, GetDopItemSource
                // builds a new source and therefore a new context for the same item.
                UpdateContext(GetDopItemSource(Context.Source.AssociatedItem));
            }
        }
        #endregion

        [ImportingConstructor]
        public CustomizeContextService([NotNull] IDopSelectionManager selectionManager,
            [NotNull] IPreviewService previewService, [NotNull] IActivationService activationService,
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull] IPreviewQualityController previewQualityController)
        {
            this.dopItemSourceCache = new Dictionary<IDopItem, ICustomizeContextSource>();
            this.contextsCache = new Dictionary<ICustomizeContextSource, CustomizeContext>();
            this.contextLock = new object();
            this.lastPreviewLock = new object();

            this.selectionManager = selectionManager;
            this.previewService = previewService;
            this.activationService = activationService;
            this.correctionSettingsService = correctionSettingsService;
            this.previewQualityController = previewQualityController;

            isContextChangedEventEnabled = true;
            // Queued selection changes run ChangeSelectedItem on the background queue.
            selectedItemChangedQueue = new BackgroundQueue<PrimarySelectedItemChangedEventArgs>(ChangeSelectedItem);
        }

        #region ICustomizeContextService implementation

        /// <summary>
        /// Both are false when there is no current context.
        /// </summary>
        public bool CanUndo { get { return Context != null ? Context.Controller.CanUndo(true) : false; } }

        public bool CanRedo { get { return Context != null ? Context.Controller.CanRedo(true) : false; } }

        public void Undo()
        {
            if (Context != null)
            {
                Context.Controller.Undo(true);
            }
        }

        public void Redo()
        {
            if (Context != null)
            {
                Context.Controller.Redo(true);
            }
        }

        public void ApplySettingsToContext(IPreset preset)
        {
            ApplySettingsToContext(context, preset);
        }

        public void ApplySettingsToContext(ICustomizeContext appliedContext, IPreset preset)
        {
            // Items marked CannotProcess, and contexts lacking a source or item, are left
            // untouched.
            if (
                appliedContext != null && appliedContext.Source != null && appliedContext.Source.AssociatedItem != null &&
                appliedContext.Source.AssociatedItem.ProcessingStatus != BatchStatus.CannotProcess)
            {
                appliedContext.Controller.ApplyCorrectionSettings(preset.CorrectionSettings, true);
            }
        }

        public void SetEmptyContext()
        {
            // Trace: a null item releases lastPreview and leads to UpdateContext(null). If the
            // current source was composite, that call still builds a CompositeContextSource(null,
            // preset) context. The next two lines then clear both the source and the context.
            UpdateContext((IDopItem)null);
            currentContextSource = null;
            Context = null;
        }

        public void UpdateContext(ICustomizeContextSource source)
        {
            // The previous source is disposed before any replacement is chosen.
            IDisposable disposeContextSource = currentContextSource as IDisposable;
            if (disposeContextSource != null)
            {
                disposeContextSource.Dispose();
            }

            ICustomizeContext newContext = null;
            // While a preset is being edited through a composite source, a new item or null is
            // wrapped in a new composite with the same preset instead of replacing it.
            if (source == null || source is DopItemCustomizeContextSource)
            {
                CompositeContextSource compositeContextSource = currentContextSource as CompositeContextSource;
                if (compositeContextSource != null)
                {
                    IDopItem dopItem = null;
                    DopItemCustomizeContextSource dopItemContextSource = source as DopItemCustomizeContextSource;
                    if (dopItemContextSource != null)
                    {
                        dopItem = dopItemContextSource.AssociatedItem;
                    }

                    source = new CompositeContextSource(dopItem, compositeContextSource.AssociatedPreset);
                }
            }

            if (source != null)
            {
                // Returns the cached context when one exists. It is not initialized until Context
                // is assigned.
                newContext = GetContext(source);
            }

            currentContextSource = source;

            // We only allow source settings to be null for IPresetEdition.
            if (source != null && !(source is IPresetEdition))
            {
                // Validation runs before Context is assigned, between begin and end notifications,
                // so listeners on these settings see its edits as one change sequence.
                var correctionSettingsParameters = correctionSettingsService.GetParameters(source.SourceSettings);

                SafeRaise(source.SourceSettings, notifier => notifier.RaiseBeginSettingsChanged());

                correctionSettingsService.ValidateSettings(correctionSettingsParameters, source.AssociatedItem, ValidatorCompatibility.WhenLoadingItem);

                SafeRaise(source.SourceSettings, notifier => notifier.RaiseEndSettingsChanged());
            }

            // Assigned last, so the new context initializes against settings that are already
            // validated.
            Context = newContext;
        }

        public ICustomizeContextSource GetDopItemSource(IDopItem item)
        {
            if (item == null)
            {
                return null;
            }

            ICustomizeContextSource itemSource;
            // The item's SourceChanged handler is added only when its entry is created, so each
            // cached item is subscribed once.
            lock (dopItemSourceCache)
            {
                if (!dopItemSourceCache.TryGetValue(item, out itemSource))
                {
                    itemSource = new DopItemCustomizeContextSource(item);
                    item.SourceChanged += OnSourceChanged;
                    dopItemSourceCache.Add(item, itemSource);
                }
            }

            return itemSource;
        }

        private void OnSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            lock (dopItemSourceCache)
            {
                if (sender is IDopItem)
                {
                    var item = (IDopItem)sender;
                    // The handler and entry are removed together, and the next GetDopItemSource
                    // subscribes again.
                    item.SourceChanged -= OnSourceChanged;
                    dopItemSourceCache.Remove(item);
                }
            }
        }

        public ICustomizeContext GetContext(ICustomizeContextSource source)
        {
            CustomizeContext itemContext;
            lock (contextsCache)
            {
                if (!contextsCache.TryGetValue(source, out itemContext))
                {
                    itemContext = new CustomizeContext(
                        source, previewService, this, correctionSettingsService, activationService, previewQualityController);
                    contextsCache.Add(source, itemContext);
                }
            }

            return itemContext;
        }

        public IEnumerable<ICustomizeContext> GetSelectedItemsContexts()
        {
            // ToArray creates the sources and contexts for every selected item now. Those contexts
            // are not initialized.
            return selectionManager.SelectedItems.Select(item => GetContext(GetDopItemSource(item))).ToArray();
        }

        public void ReloadContext()
        {
            if (Context != null)
            {
                var source = Context.Source;
                // Clearing first makes the Context setter see a change from null, so the same
                // cached context is deinitialized and initialized again. currentContextSource is
                // null by then, so the source is not rewrapped.
                SetEmptyContext();
                UpdateContext(source);
            }
        }

        public void InitService()
        {
            RegisterEvents();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Set first so the Context setter stops raising events during shutdown.
            isDisposed = true;
            UnregisterEvents();

            lock (contextLock)
            {
                if (context != null)
                {
                    context.CancelProcessing();
                }
            }

            // Listeners are told the context became null, although the field keeps its value. This
            // still respects isContextChangedEventEnabled.
            this.RaiseCustomizeContextChanged(context, null);
        }
        #endregion

        private void RaiseContextChangedEvent()
        {
            var args = new PrimarySelectedItemChangedEventArgs(selectionManager.PrimarySelectedItem);
            selectedItemChangedQueue.AddWorkItem(args);
        }

        private void OnSelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // Pending items are cancelled so only the latest selection is applied. When the event
            // is disabled, nothing is queued.
            selectedItemChangedQueue.CancelAll();
            if (isContextChangedEventEnabled)
            {
                selectedItemChangedQueue.AddWorkItem(args);
            }
        }

        private void ChangeSelectedItem(IWorkItem<PrimarySelectedItemChangedEventArgs> args)
        {
            UpdateContext(args.Item.NewPrimarySelectedItem);
        }

        private void UpdateContext(IDopItem item)
        {
            lock (lastPreviewLock)
            {
                // The preview for the previous item is released before one is taken for the new
                // item.
                if (lastPreview != null)
                {
                    previewService.ReleasePreview(lastPreview);
                    lastPreview = null;
                }

                if (item != null)
                {
                    this.lastPreview = this.previewService.GetPreview(item, PreviewPriority.Normal);
                }
            }

            UpdateContext(GetDopItemSource(item));
        }

        private void RaiseCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            if (isContextChangedEventEnabled)
            {
                CustomizeContextChangedHandler handler = CustomizeContextChanged;
                if (handler != null)
                {
                    handler(oldContext, newContext);
                }
            }
        }

        private void OnActivationServiceReloaded()
        {
            ReloadContext();
        }

        private void RegisterEvents()
        {
            selectionManager.PrimarySelectedItemChanged += OnSelectedItemChanged;
            activationService.Reloaded += OnActivationServiceReloaded;
            previewQualityController.ModeChanged += OnPreviewQualityControllerModeChanged;
        }

        private void UnregisterEvents()
        {
            selectionManager.PrimarySelectedItemChanged -= OnSelectedItemChanged;
            previewQualityController.ModeChanged -= OnPreviewQualityControllerModeChanged;
            activationService.Reloaded -= OnActivationServiceReloaded;
        }

        private void OnPreviewQualityControllerModeChanged(QualityMode mode)
        {
            // Commit.HasFlag(mode) is true only when every bit of mode lies within Commit, or mode
            // is zero. So processing is requested whenever mode has any other bit, for example
            // Optical|Commit.
            if (!QualityMode.Commit.HasFlag(mode))
            {
                ICustomizeContext context = Context;
                if (context != null)
                {
                    context.RequestProcessing();
                }
            }
        }

        private void SafeRaise(ICorrectionSettings settings, System.Action<ICorrectionSettingsNotifier> action)
        {
            // Settings that do not implement the notifier interface are skipped silently.
            var notifier = settings as ICorrectionSettingsNotifier;
            if (notifier != null)
            {
                action(notifier);
            }
        }
    }
}
