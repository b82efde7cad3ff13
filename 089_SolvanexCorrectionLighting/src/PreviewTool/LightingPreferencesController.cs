/*
 * Holds two flags for showing region rectangles. ShowRectangles lives in application settings and
 * is written to disk only by SavePreferences. TemporarilyShowRectangles is held in memory only.
 */
namespace Solvanex.Correction.Lighting.PreviewTool {
    public class LightingPreferencesController : ILightingPreferencesController {
        private bool temporarilyShowRectangles;

        public event System.Action ShowRectanglesChanged;
        public event System.Action TemporarilyShowRectanglesChanged;

        public bool ShowRectangles {
            get { return Properties.Settings.Default.ShowRectangles; }
            // Raises ShowRectanglesChanged on every assignment, even when the value is unchanged.
            set {
                Properties.Settings.Default.ShowRectangles = value;
                ShowRectanglesChanged?.Invoke();
            }
        }

        public bool TemporarilyShowRectangles {
            get { return temporarilyShowRectangles; }
            set {
                // Raises its event only on an actual change.
                if ( temporarilyShowRectangles != value ) {
                    temporarilyShowRectangles = value;
                    TemporarilyShowRectanglesChanged?.Invoke();
                }
            }
        }

        public void SavePreferences() {
            Properties.Settings.Default.Save();
        }
    }
}
