/*
 * Contract for palette views: an initialization callback and a link to the view model generator
 * plugin.
 */
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Common.View
{
  public interface IPaletteBase<TViewModel> where TViewModel: PaletteViewModelBase
  {
    void PaletteInitialized ();    
    void SetAssociatedPlugin(IViewModelGenerator plugin);
  }
}
