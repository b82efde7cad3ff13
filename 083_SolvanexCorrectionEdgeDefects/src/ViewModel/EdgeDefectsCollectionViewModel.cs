/*
 * Builds one EdgeDefectViewModel per texture in the pack at construction and keeps them in an
 * array. Lookups by defect type and enumeration all run over that array. It is never rebuilt, so
 * the available types stay fixed for the collection's lifetime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelveNex.CorrectionEngine.Interfaces.Resources;
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.EdgeDefects.ViewModel
{
  public class EdgeDefectsCollectionViewModel : IEdgeDefectsCollectionViewModel
  {
    private IEnumerable<EdgeDefectViewModel> edgeDefects;

    /// <summary>
    /// previewRootPath is passed on unchecked to every entry.
    /// </summary>
    public EdgeDefectsCollectionViewModel(IEdgeTexturePack edgeTexturePack, string previewRootPath)
    {
      if (edgeTexturePack == null)
        throw new ArgumentNullException("edgeTexturePack");
      this.InitializeEdgeDefects(edgeTexturePack, previewRootPath);
    }

    public EdgeDefectViewModel GetEdgeDefectByType(EdgeDefectType edgeDefectType)
    {
      // Returns the first entry with that type, or null when none matches; the palette view model
      // calls IsValidType before this.
      return this.edgeDefects.FirstOrDefault<EdgeDefectViewModel>((x => x.EdgeDefectType == edgeDefectType));
    }

    public bool IsValidType(EdgeDefectType edgeDefectType)
    {
      return this.edgeDefects.Any<EdgeDefectViewModel>((x => x.EdgeDefectType == edgeDefectType));
    }

    public IEnumerator<EdgeDefectViewModel> GetEnumerator()
    {
      return this.edgeDefects.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    private void InitializeEdgeDefects(IEnumerable<IEdgeTextureInfo> edgeTexturePack, string previewRootPath)
    {
      // ToArray runs the projection once, so repeated enumeration reuses the same view models
      // rather than building new ones and loading their previews again.
      this.edgeDefects = Enumerable.ToArray<EdgeDefectViewModel>(Enumerable.Select<IEdgeTextureInfo, EdgeDefectViewModel>(edgeTexturePack, (x => new EdgeDefectViewModel(x, previewRootPath))));
    }
  }
}
