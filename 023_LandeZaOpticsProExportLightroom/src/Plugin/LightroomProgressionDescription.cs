/*
 * Sets the progress title to the localized LightroomExport string whatever progression is passed;
 * all other formatting comes from the open-with base.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Plugin
{
    using LandeZa.OpticsPro.Export.Lightroom.Properties;
    using LandeZa.OpticsPro.Export.OpenWith.Plugin;
    using LandeZa.OpticsPro.Interfaces.Progression;

    public class LightroomProgressionDescription : OpenWithProgressionDescription
    {
        public override string FormatTitle(IProgression progression)
        {
            return Resources.LightroomExport;
        }
    }
}
