/*
 * Exposes a film-strip item's lens-module status, together with a tooltip, a visibility flag and a
 * command that matches that status. The status is cached in a field and recomputed by the
 * ambiguity helper whenever the item's source changes or the current source reports availability,
 * metadata or module-status changes. Each recomputation re-raises every dependent property. The
 * command is either the injected download command or an internal relay command that opens the
 * ambiguity dialog. Source handlers follow the item's source, and Cleanup detaches them together
 * with the item handler.
 */
using System;
using System.Windows.Input;

using PelveNex;
using PelveNex.Interfaces;
using PelveNex.ViewModel;

using Solvanex.Mvvm.Commands;

using LandeZa.OpticsPro.DopCommon.Ambiguity;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip.ViewModels
{
	public class ModuleStatusViewModel : ViewModelBase
	{
		#region Fields

        private readonly IDopItem dopItem;
        
        private readonly ICommand downloadCommand;
        private readonly ICommand ambiguityCommand;

        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IAmbiguityHelper ambiguityHelper;

        private bool canDisplay;
        
        private IDopSource source;

        /// <summary>
        /// Cached result of the ambiguity helper; Status reads only this field, so it changes only
        /// through UpdateModuleStatus.
        /// </summary>
        private ModuleStatus moduleStatus;
		#endregion

		#region (De)Construction

        /// <summary>
        /// Uses the shared AmbiguityHelper instance; the four-argument overload lets a different
        /// IAmbiguityHelper be supplied.
        /// </summary>
        internal ModuleStatusViewModel(IDopItem dopItem, ICommand downloadCommand, IDispatcherHelper dispatcherHelper)
            : this(dopItem, downloadCommand, dispatcherHelper, AmbiguityHelper.Instance)
		{}

        internal ModuleStatusViewModel(IDopItem dopItem, ICommand downloadCommand, IDispatcherHelper dispatcherHelper, IAmbiguityHelper ambiguityHelper)
        {
            if (dopItem == null)
                throw new ArgumentNullException("dopItem");
            if (downloadCommand == null)
                throw new ArgumentNullException("downloadCommand");
            if (dispatcherHelper == null)
                throw new ArgumentNullException("dispatcherHelper");
            if (ambiguityHelper == null)
                throw new ArgumentNullException("ambiguityHelper");

            this.dopItem = dopItem;
            source = this.dopItem.Source;
            this.downloadCommand = downloadCommand;

            this.dispatcherHelper = dispatcherHelper;
            this.ambiguityHelper = ambiguityHelper;

            // The relay command's availability is delegated to CanExecuteAmbiguityCommand, so it
            // can run only while the helper reports ambiguities for the item.
            this.ambiguityCommand = new RelayCommand(ExecuteAmbiguityCommand, CanExecuteAmbiguityCommand);

            // Computed before any handler is attached, so Status, ToolTip and ModuleCommand are
            // valid right after construction.
            UpdateModuleStatus();

            RegisterDopItemEvents();
            // Takes the source as an argument, while the unregister helper always acts on the
            // field; both see the same object here because the field was just assigned.
            RegisterSourceEvents(source);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            UnregisterDopItemEvents();
            UnregisterSourceEvents();
        }

		#endregion

		#region Public properties

        public ModuleStatus Status
        {
            get { return moduleStatus; }
        }

        public string ToolTip
        {
            get
            {
                var status = Status;
                switch (status)
                {
                    case ModuleStatus.CafLoadStatusOk:
                    case ModuleStatus.CafAmbiguityResolved:
                        // Both OK states show the module description of a single source; any other
                        // kind of source falls through to the empty string below.
                        if (dopItem != null && source != null && source is IDopSingleSource)
                            return ((IDopSingleSource)source).ModuleDescription;
                        break;
                    case ModuleStatus.NoCaf:
                        return Resources.Caf_UnknowLens;
                    case ModuleStatus.NoCafButAvailable:
                        var singleSource = source as IDopSingleSource;
                        if (singleSource == null)
                            return string.Empty;
                        // Example: a single source with three matching module ids formats the
                        // resource string with 3.
                        return string.Format(Resources.Caf_MoreElligibleAbsentModule, singleSource.MatchingCafIds.Length);
                    case ModuleStatus.CafAmbiguity:
                        return Resources.ModuleAmbiguity_LANDEZAModuleAmbiguities;
                }
                return string.Empty;
            }
        }

        public bool IsVisible
        {
            // A resolved ambiguity hides the indicator even when display is enabled; every other
            // status follows canDisplay.
            get { return canDisplay && Status != ModuleStatus.CafAmbiguityResolved; }
        }

        public ICommand ModuleCommand
        {
            get
            {
                // Statuses other than the six listed make the getter throw NotSupportedException.
                switch (Status)
                {
                    case ModuleStatus.NoCaf:
                    case ModuleStatus.NoCafButAvailable:
                    case ModuleStatus.CafAmbiguityResolved:
                    case ModuleStatus.CafUndefined:
                        return downloadCommand;
                    case ModuleStatus.CafAmbiguity:
                    case ModuleStatus.CafLoadStatusOk:
                        return ambiguityCommand;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

		#endregion

		#region Public methods

		public void UpdateVisibility(bool newCanDisplay)
		{
			if (canDisplay != newCanDisplay)
			{
				canDisplay = newCanDisplay;
                RaisePropertyChanged(() => IsVisible);
			}
		}
		
		#endregion
		
		#region Private methods

        private void UpdateModuleStatus()
        {
            // When reached from the source handlers this runs on the caller's thread; only the
            // source-change path goes through the dispatcher.
            moduleStatus = ambiguityHelper.GetModuleStatus(dopItem);
            RaisePropertyChanged(() => Status);
            RaisePropertyChanged(() => IsVisible);
            RaisePropertyChanged(() => ToolTip);
            RaisePropertyChanged(() => ModuleCommand);
        }

        private bool CanExecuteAmbiguityCommand(object obj)
        {
            return ambiguityHelper.HasAmbiguities(dopItem, false);
        }

        private void ExecuteAmbiguityCommand(object obj)
        {
            ambiguityHelper.OpenModuleAmbiguityUI(dopItem);
        }

        private void RegisterDopItemEvents()
        {
            dopItem.SourceChanged += OnSourceChanged;
        }

        private void UnregisterDopItemEvents()
        {
            dopItem.SourceChanged -= OnSourceChanged;
        }

        private void RegisterSourceEvents(IDopSource newSource)
        {
            // A null source gets no handlers. Only single sources get metadata and module-status
            // handlers, since those events are declared on IDopSingleSource.
            if (newSource != null)
            {
                newSource.AvailabilityChanged += OnSourceAvailabilityChanged;
                var singleSource = newSource as IDopSingleSource;
                if (singleSource != null)
                {
                    singleSource.MetadataChanged += OnMetadataChanged;
                    singleSource.CafStatusChanged += OnCafStatusChanged;
                }
            }
        }

        private void UnregisterSourceEvents()
        {
            if (source != null)
            {
                source.AvailabilityChanged -= OnSourceAvailabilityChanged;
                var singleSource = source as IDopSingleSource;
                if (singleSource != null)
                {
                    singleSource.MetadataChanged -= OnMetadataChanged;
                    singleSource.CafStatusChanged -= OnCafStatusChanged;
                }
            }
        }

        private void OnSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            // Handlers move to the new source before the status is recomputed, so the
            // recomputation reads the source that is now subscribed.
            if (!ReferenceEquals(newSource, source))
            {
                UnregisterSourceEvents();
                source = newSource;
                RegisterSourceEvents(source);
                // The recomputation is queued on the dispatcher rather than run inline.
                dispatcherHelper.DispatchAsync(UpdateModuleStatus);
            }
        }

        private void OnCafStatusChanged(IDopSingleSource dopSingleSource)
        {
            UpdateModuleStatus();
        }

        private void OnMetadataChanged(IDOPMetadata metadata)
        {
            UpdateModuleStatus();
        }

        private void OnSourceAvailabilityChanged()
        {
            UpdateModuleStatus();
        }

		#endregion
	}
}
