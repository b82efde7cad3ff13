/*
 * Contract for objects that produce a PaletteViewModelBase on request.
 */
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Common.Plugin
{
  public interface IViewModelGenerator
  {
    PaletteViewModelBase GenerateViewModel();
  }
}
