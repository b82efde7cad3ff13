/*
 * Gives an enumerable collection of defect view models, with lookup by EdgeDefectType and a check
 * of whether a type is valid.
 */
using System.Collections.Generic;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.EdgeDefects.ViewModel
{
    [ExportModuleType]
    public interface IEdgeDefectsCollectionViewModel : IEnumerable<EdgeDefectViewModel>
    {
        EdgeDefectViewModel GetEdgeDefectByType(EdgeDefectType edgeDefectType);
        bool IsValidType(EdgeDefectType edgeDefectType);
    }
}
