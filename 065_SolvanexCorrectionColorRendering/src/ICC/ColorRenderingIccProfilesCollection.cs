/*
 * Exports a single shared collection of rendering ICC profiles to the module system. The
 * serialized profile list lives in the application settings, so the base class reads and writes it
 * through SerializedProfiles.
 */
using System.ComponentModel.Composition;
using System.Xml.Serialization;

using Solvanex.Correction.ColorRendering.Properties;
using Solvanex.Correction.ICC.IccProfiles;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.CorrectionEngine.Settings;

namespace Solvanex.Correction.ColorRendering.ICC
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ColorRenderingIccProfilesCollection : IccProfilesCollectionBase<ColorRenderingIccProfile>, ISharedModule
    {
        protected override string SerializedProfiles
        {
            get
            {
                return Solvanex.Correction.ColorRendering.Properties.Settings.Default.AvailableICCProfiles;
            }

            set
            {
                Solvanex.Correction.ColorRendering.Properties.Settings.Default.AvailableICCProfiles = value;
                // Saving right after each assignment persists every change without a separate save
                // call.
                Solvanex.Correction.ColorRendering.Properties.Settings.Default.Save();
            }
        }
    }
}
