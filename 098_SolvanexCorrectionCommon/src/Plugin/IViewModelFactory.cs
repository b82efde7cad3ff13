/*
 * Produces a palette's main view model and its matching help view model.
 */
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Common.Plugin
{
    public interface IViewModelFactory
    {
        PaletteViewModelBase GenerateViewModel();

        HelpViewModel GenerateHelpViewModel();
    }
}
