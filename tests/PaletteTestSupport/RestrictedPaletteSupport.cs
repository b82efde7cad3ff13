// Shared by the test projects of the licence-gated palettes (linked into each, beside
// PaletteTestHost.cs): the dispatcher a restricted palette view model updates its visibility
// through, and 085's product features as the program makes them, over the refusing licence
// stand-in (they need 085's own ActivationService, not the host's test one).
using System;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Interfaces;

namespace PaletteTestSupport
{
    /// <summary>No UI thread in a test: every dispatch runs at once.</summary>
    public class SyncDispatcherHelper : IDispatcherHelper
    {
        public bool CheckAccess() => true;
        public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) => action();
        public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) => action(arg);
        public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal) => action();
        public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal) => action(arg);
    }

    public static class ProductFeatures
    {
        private static readonly Lazy<ActivationService> Activation = new Lazy<ActivationService>(() =>
            (ActivationService)Activator.CreateInstance(typeof(ActivationService), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { Path.Combine(Path.GetTempPath(), "PaletteTests-" + Guid.NewGuid().ToString("N")) }, null));

        /// <summary>One of 085's (internal) features, e.g. "FilmPack4Feature", as MEF makes it.</summary>
        public static T Get<T>(string name) where T : IFeature
        {
            var type = typeof(IFeature).Assembly.GetType("LandeZa.OpticsPro.Activation.Feature." + name, true);
            return (T)Activator.CreateInstance(type, Activation.Value);
        }
    }
}
