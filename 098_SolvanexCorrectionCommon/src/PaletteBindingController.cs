/*
 * Keeps each registered palette view paired with the factory that builds its view model, and
 * rebuilds every view model whenever the customize context changes. Register stores the pair and
 * gives the view a model for the current context at once. On a context change the handler reads
 * the old models through the dispatcher helper and cleans them up. It then builds new ones on the
 * calling thread, under the UI culture captured at construction, and assigns them through the
 * dispatcher helper again. The views dictionary is the shared state, and the change path reads and
 * writes DataContext only inside DispatchSync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.ViewModel;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Common
{
    /// <summary>
    /// Shared creation policy makes MEF hand out one instance per container, so all palettes
    /// registered through it share one views dictionary and one context subscription.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteBindingController : IPaletteBindingController, ISharedModule
    {
        /// <summary>
        /// Keyed by view; Register uses Add, so registering the same view twice throws
        /// ArgumentException.
        /// </summary>
        private readonly Dictionary<IPaletteBase, IViewModelFactory> views;

        private readonly IDispatcherHelper dispatcherHelper;
        private readonly ICustomizeContextService customizeContextService;
        /// <summary>
        /// Captured once at construction and reapplied in GenerateViewModels, so models built on
        /// the event thread use the same UI culture as the dispatched code.
        /// </summary>
        private CultureInfo currentCultureInfo;


        /// <summary>
        /// MEF builds the controller through this constructor, which supplies
        /// DispatcherHelper.Instance as the dispatcher.
        /// </summary>
        [ImportingConstructor]
        public PaletteBindingController(ICustomizeContextService customizeContextService) : this(customizeContextService, DispatcherHelper.Instance)
        {
        } 

        public PaletteBindingController(ICustomizeContextService customizeContextService, IDispatcherHelper dispatcherHelper)
        {
            views = new Dictionary<IPaletteBase, IViewModelFactory>();

            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }
            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }
                
            this.customizeContextService = customizeContextService;
            this.dispatcherHelper = dispatcherHelper;
            // Context changes reach OnCustomizeContextChanged as soon as construction ends, even
            // before any view is registered; with no views every step works on empty collections
            // and changes nothing.
            RegisterEvents();
            RetrieveCurrentCulture();
        }

        private void RetrieveCurrentCulture()
        {
            // The field is set inside the delegate, so it holds the culture only once DispatchSync
            // has run it; the constructor relies on that happening before the call returns.
            Action retrieveFromUiThread = () => currentCultureInfo = Thread.CurrentThread.CurrentUICulture;

            dispatcherHelper.DispatchSync(retrieveFromUiThread, System.Windows.Threading.DispatcherPriority.Normal);
        }

        public void Register<TView>(TView view, IViewModelFactory viewModelFactory) where TView : UserControl, IPaletteBase
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (viewModelFactory == null)
            {
                throw new ArgumentNullException("viewModelFactory");
            }

            // The view is added before its model is built, so if the factory or
            // InitializeViewModel throws, the view stays registered and this method sets no
            // DataContext on it.
            views.Add(view, viewModelFactory);
            view.DataContext = GenerateViewModel(viewModelFactory, customizeContextService.Context);
        }

        private void RegisterEvents()
        {
            customizeContextService.CustomizeContextChanged += OnCustomizeContextChanged;
        }

        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            // Old models are collected first so they can be cleaned up; a DataContext that is not
            // a PaletteViewModelBase comes back as null and CleanupViewModels skips it.
            var oldViewModels = DispatchGetViewModels();

            CleanupViewModels(oldViewModels);
            var viewModels = GenerateViewModels(newContext);
            DispatchAssignViewModels(viewModels);
        }

        private void CleanupViewModels(IEnumerable<PaletteViewModelBase> viewModels)
        {
            viewModels.Where(x => x != null).ForEach(x => x.CleanupIfNeeded());
        }

        private IEnumerable<PaletteViewModelBase> DispatchGetViewModels()
        {
            IEnumerable<PaletteViewModelBase> viewModels = null;
            // ToArray forces the Select inside the dispatched delegate, so each DataContext is
            // read there and not later when the sequence is enumerated on the event thread.
            dispatcherHelper.DispatchSync(() => viewModels = views.Keys.Select(view => view.DataContext as PaletteViewModelBase).ToArray(), System.Windows.Threading.DispatcherPriority.Normal);
            return viewModels;
        }

        private Dictionary<IPaletteBase, ViewModelBase> GenerateViewModels(ICustomizeContext context)
        {
            // Sets the culture of the thread raising the context event, and it stays set after
            // this method returns.
            Thread.CurrentThread.CurrentUICulture = currentCultureInfo;
            var viewModels = new Dictionary<IPaletteBase, ViewModelBase>();

            foreach (var view in views.Keys)
            {
                // One failing factory does not stop the rest; its view gets no entry, so
                // DispatchAssignViewModels leaves its DataContext as it was, which is the model
                // just cleaned up.
                try
                {
                    viewModels.Add(view, GenerateViewModel(views[view], context));
                }
                catch (Exception ex)
                {
                    PelveNex.Logger.Extension.UILogExtension.UI(PelveNex.Logger.Extension.Log.Helper).Warn(ex, "Palette view model creation failed: {0}", view.GetType());
                }
            }

            return viewModels;
        }

        private void DispatchAssignViewModels(Dictionary<IPaletteBase, ViewModelBase> viewModels)
        {
            dispatcherHelper.DispatchSync(() =>
            {
                foreach (var palette in viewModels.Keys)
                {
                    // Setting DataContext raises DataContextChanged on the palette, which for
                    // correction palettes recomputes IsCorrectionAvailable.
                    palette.DataContext = viewModels[palette];
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private PaletteViewModelBase GenerateViewModel(IViewModelFactory viewModelFactory, ICustomizeContext context)
        {
            var viewModel = viewModelFactory.GenerateViewModel();
            // Every model is initialized with a context before it is returned: the current one at
            // Register time, the new one on a change.
            viewModel.InitializeViewModel(context);
            return viewModel;
        }

    }
}
