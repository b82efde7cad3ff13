/*
 * Pairs one texture from the edge texture pack with its matching EdgeDefectType value and that
 * type's preview image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Solvanex.Correction.Common;
using PelveNex.CorrectionEngine.Interfaces.Resources;
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.EdgeDefects.ViewModel
{
  public class EdgeDefectViewModel
  {
    /// <summary>
    /// All enum values are cached once as an array, so each construction searches the same fixed
    /// list.
    /// </summary>
    private static readonly IEnumerable<EdgeDefectType> EdgeDefectTypes = Enumerable.ToArray<EdgeDefectType>(Enumerable.OfType<EdgeDefectType>(Enum.GetValues(typeof (EdgeDefectType))));

    public EdgeDefectViewModel(IEdgeTextureInfo edgeTextureInfo, string previewRootPath)
    {
      if (edgeTextureInfo == null)
        throw new ArgumentNullException("edgeTextureInfo");
      // Matches the AppKitEnum attribute value against the texture Id. SingleOrDefault yields the
      // enum's default value when nothing matches and throws when two values share the Id.
      this.EdgeDefectType = Enumerable.SingleOrDefault<EdgeDefectType>(EdgeDefectViewModel.EdgeDefectTypes, (x => AppKitEnumAttribute.GetValue(x) == edgeTextureInfo.Id));
      this.Preview = PreviewImageAttribute.GetPreview<EdgeDefectType>(this.EdgeDefectType, previewRootPath);
    }

    public EdgeDefectType EdgeDefectType { get; private set; }

    public ImageSource Preview { get; private set; }
  }
}
