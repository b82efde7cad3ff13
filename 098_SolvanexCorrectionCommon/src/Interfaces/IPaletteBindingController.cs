/*
 * Exported shared-module contract for registering a palette view, a UserControl implementing
 * IPaletteBase, together with the factory that generates its view models.
 */
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using System.Windows.Controls;

namespace Solvanex.Correction.Common.Interfaces
{
    [ExportModuleType]
    public interface IPaletteBindingController : PelveNex.Extensibility.ISharedModule
    {
        void Register<TView>(TView view, IViewModelFactory viewModelFactory) where TView : UserControl, View.IPaletteBase;
    }
}
