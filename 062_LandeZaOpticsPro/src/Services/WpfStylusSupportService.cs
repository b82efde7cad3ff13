/*
 * Removes WPF's tablet support at startup when the EnableWpfStylusSupport setting is off. It does
 * this by repeatedly calling the internal StylusLogic.OnTabletRemoved through reflection. Any
 * exception from the reflection calls is caught and logged, so missing members leave stylus
 * support in place instead of stopping initialization. Its ServiceInitOrder of 2 is the lowest of
 * the orders shown.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// <para>Procedure to remove tablet support from WPF
    ///    Apply reflection to get the internal StylusLogic instance from the current InputManager
    ///    call OnTabletRemoved until the tablet device collection becomes empty
    ///    (with a maximum number of attempts)</para>
    /// </summary>
    [ServiceInitOrder(2), PartCreationPolicy(CreationPolicy.Shared)]
    public class WpfStylusSupportService : IService
    {
        private const int MaxAttempts = 100;

        private readonly bool enableWpfStylusSupport;
        /// <summary>
        /// Injected so the internal constructor can supply a collection other than
        /// Tablet.TabletDevices; the loop polls its Count after each removal.
        /// </summary>
        private readonly ICollection tabletDeviceCollection;

        public WpfStylusSupportService()
            : this(Properties.Settings.Default.EnableWpfStylusSupport, Tablet.TabletDevices)
        {
        }

        internal WpfStylusSupportService(bool enableWpfStylusSupport, ICollection tabletDeviceCollection)
        {
            // A null collection is rejected here because DisableWpfStylusSupport reads Count
            // without checking.
            if (tabletDeviceCollection == null)
                throw new ArgumentNullException(nameof(tabletDeviceCollection));
           
            this.enableWpfStylusSupport = enableWpfStylusSupport;
            this.tabletDeviceCollection = tabletDeviceCollection;
        }

        public void InitService()
        {
            if (!enableWpfStylusSupport)
            {
                try
                {
                    DisableWpfStylusSupport(tabletDeviceCollection);
                }
                catch (Exception ex)
                {
                    Log.Helper.OpticsPro().Error(ex, "Unable to disable Wpf stylus support");
                }
            }
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        private void DisableWpfStylusSupport(ICollection tabletDeviceCollection)
        {
            // With no tablets there is nothing to remove, and the reflection calls are skipped.
            if (tabletDeviceCollection.Count > 0)
            {
                // Get the StylusLogic instance via InvokeMember
                Type inputManager = typeof(InputManager);
                // StylusLogic is a non-public instance property of InputManager, read here from
                // InputManager.Current.
                object stylusLogic = inputManager.InvokeMember(
                    "StylusLogic",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    InputManager.Current,
                    null);

                if (stylusLogic != null)
                {
                    int cpt = 0;
                    Type type = stylusLogic.GetType();

                    // The post-increment caps the loop at MaxAttempts calls. cpt values 0 to 99
                    // pass, and at 100 the loop stops even if tablets remain; an empty collection
                    // ends it earlier.
                    while (tabletDeviceCollection.Count > 0 && cpt++ < MaxAttempts)   // avoid looping forever
                    {
                        // OnTabletRemoved will remove the Tablet form the collection
                        type.InvokeMember(
                            "OnTabletRemoved",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                            null,
                            stylusLogic,
                            new object[] { 0u });
                    }
                }
            }
        }
    }
}
