/*
 * Names the values the Mode setting can hold, with None as its default, and tags each member with
 * an enum string attribute.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.Keystoning
{
    public enum KeystoningMode
    {
        [AppKitEnum("")] //$NON-NLS-1$
        None,
        [AppKitEnum("Parallel")] //$NON-NLS-1$
        Parallel,
        [AppKitEnum("Rectangle")] //$NON-NLS-1$
        Rectangle
    }
}
