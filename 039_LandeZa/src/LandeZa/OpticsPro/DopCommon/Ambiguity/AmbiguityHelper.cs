/*
 * Works out the ambiguity state of a developed item from its input source, and opens a modal
 * window to handle it. HasAmbiguities and GetModuleStatus read only flags on the item's
 * IDopSingleSource. Items with no such source count as having no ambiguity. OpenModuleAmbiguityUI
 * passes the item and the selection manager's current list to an AmbiguityWindow.
 */
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Ambiguity;

namespace LandeZa.OpticsPro.DopCommon.Ambiguity
{
    using Services = PelveNex.Extensibility.Services;

    public class AmbiguityHelper : SingletonProviderBase<AmbiguityHelper>, IAmbiguityHelper
    {

        #region ambiguity logic
        /// <summary>
        /// Gives false for a null item or a source that is not IDopSingleSource. Otherwise it needs
        /// HasCafAmbiguity, and when checkResolved is true, also needs the ambiguity not yet
        /// resolved. For example, an ambiguous source already marked resolved gives true with
        /// checkResolved false and false with checkResolved true.
        /// </summary>
        public bool HasAmbiguities(IDopItem referenceItem, bool checkResolved)
        {
            if (referenceItem == null)
            {
                return false;
            }
            IDopSingleSource temporarySource = referenceItem.Source as IDopSingleSource;
            if (temporarySource == null)
            {
                //ambiguity doesn't concern "virtual" developed item (without input source)
                return false;
            }
            return temporarySource.HasCafAmbiguity
                   && (!checkResolved || !temporarySource.IsCafAmbiguityResolved);
        }

        public void OpenModuleAmbiguityUI(IDopItem referenceItem)
        {
            if (referenceItem == null)
            {
                return;
            }
            // The service locator supplies the selection manager, whose CurrentList goes to the
            // window along with the item.
            var dopSelectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();
            Window wnd = new AmbiguityWindow(referenceItem, dopSelectionManager.CurrentList);
            // Owning the dialog by the main window keeps it above that window, and ShowDialog
            // blocks until the user closes it.
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            wnd.ShowDialog();
        }

        /// <summary>
        /// dopItem must not be null, since it is dereferenced with no check. The status starts as
        /// NoCaf and stays so for CannotProcess items, non-single sources and sources whose
        /// metadata disallows a body. An ambiguity gives CafAmbiguity whether or not a CAF is
        /// installed. Installed with no ambiguity gives CafLoadStatusOk. Not installed, with no
        /// ambiguity but with matching CAFs, gives NoCafButAvailable.
        /// </summary>
        public ModuleStatus GetModuleStatus(IDopItem dopItem)
        {
            ModuleStatus moduleStatus = ModuleStatus.NoCaf;
            if (dopItem.ProcessingStatus != BatchStatus.CannotProcess)
            {
                {
                    if (dopItem.Source is IDopSingleSource)
                    {
                        IDopSingleSource data = dopItem.Source as IDopSingleSource;
                        if (data.Metadata.IsBodyAllowed)
                        {
                            if (data.HasInstalledCaf)
                            {
                                if (data.HasCafAmbiguity)
                                {
                                    moduleStatus = ModuleStatus.CafAmbiguity;
                                }
                                else
                                {
                                    moduleStatus = ModuleStatus.CafLoadStatusOk;
                                }
                            }
                            else
                            {
                                if (data.HasCafAmbiguity)
                                {
                                    moduleStatus = ModuleStatus.CafAmbiguity;
                                }
                                else
                                {
                                    if (data.HasMatchingCafs)
                                    {
                                        moduleStatus = ModuleStatus.NoCafButAvailable;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return moduleStatus;
        }
        #endregion
    }
}
