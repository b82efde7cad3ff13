/*
 * Serves as the base for correction plugins that build their palette UI. GetView creates a TView,
 * gives it the plugin's Target when it is a CorrectionPaletteBase, registers it with the palette
 * binding controller together with this plugin, and wraps it in a PaletteContainer. Derived
 * classes supply GenerateViewModel and may supply GenerateHelpViewModel. A dynamic help view model
 * is then kept attached to whatever view model the container's palette control holds as
 * DataContext.
 */
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Common.ViewModel;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;
using PelveNex.UI.Interfaces;


using System;
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Common.Plugin
{
    public abstract class CorrectionPluginBase<TView, TViewModel> : ICorrectionPlugin, IViewModelFactory
        where TView : UserControl, IPaletteBase, new()
        where TViewModel : PaletteViewModelBase
    {
        /// <summary>
        /// Static fields of a generic class exist once per constructed type, so each
        /// TView/TViewModel pair resolves these services separately.
        /// </summary>
        private static readonly IWorkspaceService WorkspaceService = Services.Helper.ServiceLocator().GetModule<IWorkspaceService>();
        private static readonly IPaletteBindingController PaletteBindingController = Services.Helper.ServiceLocator().GetModule<IPaletteBindingController>();

        #region Properties

        public abstract Guid UIIdentifier { get; }
     
        public abstract string DisplayName { get; }

        public object Target { get; set; }

        public abstract CorrectionType CorrectionType { get; }

        public virtual int DefaultPaletteOrder
        {
            get { return 0; }
        }

        #endregion

        #region Public Methods

        public UserControl GetView()
        {
            HelpViewModel helpViewModel = this.GenerateHelpViewModel();
            // The help view is created only when this delegate is invoked; when there is no help
            // view model, null is passed instead.
            Func<UserControl> helpViewModelFactory = helpViewModel != null ? (() => this.CreateHelpView(helpViewModel)) : null;

            var viewModel = new PaletteContainerViewModel(
                GetPaletteView(), WorkspaceService, helpViewModelFactory);

            var paletteContainerView = new PaletteContainer { DataContext = viewModel };
            // This call must come after the container view model exists, because it reads
            // PaletteControl from it.
            this.AttachDynamicHelpViewModel(helpViewModel, viewModel.PaletteControl);
            return paletteContainerView;
        }

        #endregion

        #region IViewModelFactory Implementation

        /// <summary>
        /// These explicit interface members forward to the protected methods, so derived plugins
        /// override those methods rather than the interface members.
        /// </summary>
        PaletteViewModelBase IViewModelFactory.GenerateViewModel()
        {
            return this.GenerateViewModel();
        }

        HelpViewModel IViewModelFactory.GenerateHelpViewModel()
        {
            return this.GenerateHelpViewModel();
        }

        #endregion

        protected abstract TViewModel GenerateViewModel();

        /// <summary>
        /// The default of null means GetView builds no help view and attaches nothing.
        /// </summary>
        protected virtual HelpViewModel GenerateHelpViewModel()
        {
            return null;
        }

        private IPaletteBase GetPaletteView()
        {
            var view = new TView();

            // Only CorrectionPaletteBase views get the target, and a Target that is not an
            // IPreviewToolTarget is passed on as null.
            if (view is CorrectionPaletteBase)
            {
                ((CorrectionPaletteBase)(object)view).PreviewToolTarget = this.Target as IPreviewToolTarget;
            }

            PaletteBindingController.Register<TView>(view, this);

            return view;
        }
        
        private UserControl CreateHelpView(HelpViewModel helpViewModel)
        {
            if (helpViewModel == null)
            {
                return null;
            }

            return new HelpControl
            {
                DataContext = helpViewModel
            };
        }

        private void AttachDynamicHelpViewModel(HelpViewModel helpViewModel, IPaletteBase paletteControl)
        {
            // In case of DataContextChanged, we need to detach the old ViewModel and attach the new ViewModel.
            if (helpViewModel is DynamicHelpViewModel<TViewModel>)
            {
                // e.NewValue is cast to TViewModel, so a DataContext of another non-null type
                // throws InvalidCastException.
                DependencyPropertyChangedEventHandler dataContextHandler = (s, e) =>
                {
                    var dynamicHelpViewModel = (DynamicHelpViewModel<TViewModel>)helpViewModel;
                    dynamicHelpViewModel.Detach();
                    dynamicHelpViewModel.Attach((TViewModel)e.NewValue);
                };

                // The current DataContext is attached first, because the handler only reacts to
                // later changes.
                var viewModel = (TViewModel)paletteControl.DataContext;
                (helpViewModel as DynamicHelpViewModel<TViewModel>).Attach(viewModel);

                paletteControl.DataContextChanged += dataContextHandler;
            }
        }
    }
}
