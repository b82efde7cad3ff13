/*
 * Progression window options for Open With: both properties are constantly false, so no modal
 * progress window is shown and no custom thread is requested.
 */
using LandeZa.OpticsPro.Interfaces.Progression;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    public class OpenWithProgressionOptions : IProgressionWindowOptions
    {
        public bool CreateCustomThread
        {
            get { return false; }
        }

        public bool ShowModalProgressWindow
        {
            get { return false; }
        }
    }
}
