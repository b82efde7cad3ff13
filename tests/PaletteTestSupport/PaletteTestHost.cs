// Shared by the palette parts' test projects (linked into each): composes the correction settings
// service (082) and the settings controller's part (074) through MEF as the program starts them,
// with the two services the controller asks the locator for, and builds a controller over a
// settings dictionary as the palette host hands one to each palette view model.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Runtime.Serialization;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;

namespace PaletteTestSupport
{
    public static class PaletteTestHost
    {
        private static IServiceLocator locator;

        /// <summary>
        /// Registers 082, 074 and the given types of the part (one by one: an assembly catalog over
        /// a part that holds WPF types fails under Mono), then starts the locator once.
        /// </summary>
        public static IServiceLocator Init(params Type[] partTypes)
        {
            if (locator != null)
            {
                return locator;
            }

            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            // A part whose features need the activation part's own service registers it instead.
            if (!Array.Exists(partTypes, t => typeof(IActivationService).IsAssignableFrom(t)))
            {
                ServiceLocatorInitializer.Registry.RegisterType(typeof(TestActivationService));
            }

            ServiceLocatorInitializer.Registry.RegisterType(typeof(TestCustomizeContextService));
            foreach (var type in partTypes)
            {
                ServiceLocatorInitializer.Registry.RegisterType(type);
            }

            ServiceLocatorInitializer.Initialize();
            locator = Services.Helper.ServiceLocator();
            return locator;
        }

        public static ICorrectionSettingsService Service
        {
            get { return locator.GetService<ICorrectionSettingsService>(); }
        }

        public static CorrectionSettingsController NewController(CorrectionSettings settings)
        {
            return new CorrectionSettingsController(new SettingsSource(settings), locator.GetService<ICustomizeContextService>(), Service, locator.GetService<IActivationService>());
        }

        /// <summary>
        /// A palette view model on a preview tool (CorrectionToolPaletteViewModelBase): its
        /// constructor takes the tool, a WPF object that can't be made under Mono, only to build the
        /// tool's button view model. The view model is made without it: its correction palette base
        /// constructor (commands, attached view models) is run on the new object.
        /// </summary>
        public static TBase NewToolPalette<TBase>(Type viewModelType) where TBase : class
        {
            var viewModel = FormatterServices.GetUninitializedObject(viewModelType);
            typeof(TBase).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(viewModel, null);
            return (TBase)viewModel;
        }
    }

    // The controller's shared Empty instance asks the locator for this service and the activation
    // service (../ProgramTestSupport).
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestCustomizeContextService : ICustomizeContextService
    {
        private ICustomizeContext context;
        public event CustomizeContextChangedHandler CustomizeContextChanged;
        public bool CanUndo => false;
        public bool CanRedo => false;
        public ICustomizeContext Context => context;
        public bool IsContextChangedEventEnabled { get; set; }
        /// <summary>The current image changes, as the program's service reports it.</summary>
        public void Switch(ICustomizeContext newContext)
        {
            var old = context;
            context = newContext;
            CustomizeContextChanged?.Invoke(old, newContext);
        }
        public ICustomizeContext GetContext(ICustomizeContextSource source) => throw new NotSupportedException();
        public ICustomizeContextSource GetDopItemSource(IDopItem item) => throw new NotSupportedException();
        public IEnumerable<ICustomizeContext> GetSelectedItemsContexts() => new ICustomizeContext[0];
        public void ApplySettingsToContext(IPreset preset) { }
        public void ApplySettingsToContext(ICustomizeContext appliedContext, IPreset preset) { }
        public void UpdateContext(ICustomizeContextSource newSource) { }
        public void SetEmptyContext() { }
        public void ReloadContext() { }
        public void Undo() { }
        public void Redo() { }
        public void InitService() { }
        public bool CanCloseService() => true;
        public void CloseService() { }
    }

    public class SettingsSource : ICustomizeContextSource
    {
        public SettingsSource(ICorrectionSettings settings) { SourceSettings = settings; }
        public event Action RotationChanged { add { } remove { } }
        public IDopItem AssociatedItem => null;
        public ICorrectionSettings SourceSettings { get; }
    }
}
