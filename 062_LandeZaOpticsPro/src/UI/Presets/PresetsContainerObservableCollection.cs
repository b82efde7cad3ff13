/*
 * Presents the preset service's presets as a tree for the UI. The root holds presets with no
 * category directly, plus one nested container per category holding that category's presets. The
 * public constructors subscribe to the service's PresetsChanged event and build the tree at once.
 * Each later change rebuilds the whole tree through the dispatcher, because the collection raises
 * change events that bound UI elements listen to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.UI.Presets;
using PelveNex;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using PelveNex.Extensions;
using PostSharp.Aspects;
using PelveNex.Extensions.Postsharp;

namespace LandeZa.OpticsPro.UI.Presets
{
	/// <summary>
	/// WARNING THIS CLASS MUST CREATE REFLEXION ONLY WITHIN THE UI LAYER BECAUSE IT IS USING DISPATCHING. Please call this class only through the facade IPresetsContainer
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]

    [LogWhenStable(Option = "MethodExecutionAspect")]

    internal class PresetsContainerObservableCollection : ObservableCollection<IPresetDisplayInfo>, IPresetsContainer
    {
        /// <summary>
        /// Set only by the public constructors; nested category containers leave these null and
        /// never refill themselves.
        /// </summary>
        private readonly IPresetService presetService;
        private readonly IDispatcherHelper dispatcherHelper;

        #region ctor

        /// <summary>
        /// Simple export of PresetService which is a singleton
        /// </summary>
        /// <param name="presetService">Presets service</param>
        [ImportingConstructorAttribute]
        public PresetsContainerObservableCollection(IPresetService presetService)
			: this(presetService, SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance)
		{
		}

		public PresetsContainerObservableCollection(IPresetService presetService, IDispatcherHelper dispatcherHelper)
		{
			if (null == presetService)
			{
				throw new ArgumentNullException("presetService");
			}
			if (null == dispatcherHelper)
			{
				throw new ArgumentNullException("dispatcherHelper");
			}

			this.presetService = presetService;
			this.dispatcherHelper = dispatcherHelper;
			RegisterEvents();

			// The first fill runs synchronously on the constructing thread; later fills go through
			// the dispatcher.
			FillPresetsCollection();
		}

		/// <summary>
		/// Builds a nested category container. It takes its Name from the category key and holds a
		/// flat list of PresetViewModel objects. It subscribes to nothing and is replaced as a
		/// whole each time the root rebuilds.
		/// </summary>
		private PresetsContainerObservableCollection(string category, IEnumerable<IPreset> presets)
		{
			Name = category;

			presets.ForEach(preset => Add(new PresetViewModel(preset)));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Null for the root container and set to the category key for nested ones.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Indicates if the IPresetDisplayInfo is a container. i.e. a PresetCategory
		/// </summary>
		public bool IsContainer
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Private Methods

		private void FillPresetsCollection()
		{
			// Clearing first means every refresh discards all existing view models, nested
			// containers included, and creates new ones.
			Clear();

			// For example, with preset A uncategorised and presets B and C in "Film", the root
			// gets A's view model plus one container named "Film" holding B and C. Groups appear
			// in the order in which their first preset appears.
			var presetsByCategory = presetService.Presets.GroupBy(x => x.Category).ToArray();

			foreach (var category in presetsByCategory)
			{
				if (category.Key == null)
				{
					category.ForEach(preset => Add(new PresetViewModel(preset)));
				}
				else
				{
					Add(new PresetsContainerObservableCollection(category.Key, category));
				}
			}
		}

		private void RegisterEvents()
		{
			presetService.PresetsChanged += PresetsChanged;
		}

		private void PresetsChanged()
		{
			// The rebuild is queued asynchronously at Normal priority rather than run on the
			// thread that raised the event, so the collection changes only through the dispatcher.
			dispatcherHelper.DispatchAsync(FillPresetsCollection, DispatcherPriority.Normal);
		}

		#endregion
	}
}
