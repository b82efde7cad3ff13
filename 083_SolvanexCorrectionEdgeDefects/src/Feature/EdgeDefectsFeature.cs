/*
 * Decides whether the edge-defect feature is available by combining the activation state, edition
 * and demo status of two film pack features. Both are supplied through the importing constructor
 * and must not be null.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.EdgeDefects.Feature
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class EdgeDefectsFeature : IEdgeDefectsFeature, ISharedModule
  {
    private readonly IFilmPack4Feature filmPack4Feature;
    private readonly IFilmPack5Feature filmPack5Feature;

    [ImportingConstructor]
    internal EdgeDefectsFeature(IFilmPack4Feature filmPack4Feature, IFilmPack5Feature filmPack5Feature)
    {
      if (filmPack4Feature == null)
        throw new ArgumentNullException("filmPack4Feature");
      if (filmPack5Feature == null)
        throw new ArgumentNullException("filmPack5Feature");
      this.filmPack4Feature = filmPack4Feature;
      this.filmPack5Feature = filmPack5Feature;
    }

    public event Action IsActivatedChanged;

    public bool IsActivated
    {
      get
      {
        // The result is true when either pack is activated in the Elite edition, or when the
        // second pack is an unexpired Elite demo; for example, pack 4 activated in a non-Elite
        // edition plus an expired Elite demo of pack 5 gives false.
        bool flag1 = this.filmPack4Feature.IsActivated && this.filmPack4Feature.Edition == Edition.Elite;
        bool flag2 = this.filmPack5Feature.IsActivated && this.filmPack5Feature.Edition == Edition.Elite;
        bool flag3 = this.filmPack5Feature.IsDemo && !this.filmPack5Feature.IsExpired && this.filmPack5Feature.Edition == Edition.Elite;
        if (!flag1 && !flag2)
          return flag3;
        return true;
      }
    }
  }
}
