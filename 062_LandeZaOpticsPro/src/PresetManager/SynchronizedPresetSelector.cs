/*
 * A preset drop-down that starts at a fixed width of 130 and adjusts its label width once, when
 * first loaded. With AutoSize on (the default), the label is sized to the shared manager's longest
 * preset name; with it off, the label follows the control's own width. InitialSelection resolves a
 * stored or given preset through a chain of fallbacks. It then updates the label and notifies the
 * selection delegate inherited from the base selector. Subclasses choose through the protected
 * constructor whether the button is chromed.
 */
using LandeZa.OpticsPro.Controls;
using LandeZa.OpticsPro.Properties;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.PresetManager
{
    /// <summary>
    /// The preset selector UI.
    /// </summary>
    public class SynchronizedPresetSelector : UserControlPresetSelector
    {
        #region <<Custom Properties>>

        /// <summary>
        /// Read only in the Loaded handler, so changing it after the first load has no effect.
        /// </summary>
        public bool AutoSize
        {
            get { return (bool)this.GetValue(AutoSizeProperty); }
            set { this.SetValue(AutoSizeProperty, value); }
        }

        #endregion

        #region <<DependencyProperty>>

        /// <summary>
        /// Defaults to true, which makes the label width follow the longest preset name.
        /// </summary>
        public static readonly DependencyProperty AutoSizeProperty =
            DependencyProperty.Register("AutoSize", typeof(bool), typeof(SynchronizedPresetSelector), new PropertyMetadata(true));

        #endregion

        #region <<Construction/Initialization>>

        protected SynchronizedPresetSelector(bool i_bChromed)
        {
            // Provisional width; the Loaded handler clears it when it resizes the label, otherwise
            // it stays.
            this.dropDown.Width = 130;
            this.dropDown.SetChromed(i_bChromed);
            this.Loaded += SynchronizedPresetSelector_Loaded;
        }

        public SynchronizedPresetSelector() : this(true)
        {}
        #endregion

        #region <<EventHandler>>

        private void SynchronizedPresetSelector_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the sizing run only once, even though Loaded is raised
            // again each time the control re-enters the visual tree.
            Loaded -= SynchronizedPresetSelector_Loaded;
            if (AutoSize)
            {
                // Fallback only: when the computation fails, the drop-down keeps its fixed width
                // of 130 and the label is left untouched.
                double maxWidth = 130.0;
                if (ComputePresetNameWidth(ref maxWidth, this.dropDown))
                {
                    // Removing the local width lets the drop-down size itself around the label
                    // width set next.
                    this.dropDown.ClearValue(WidthProperty);
                    this.dropDown.m_tbLabel.Width = maxWidth;
                }
            }
            else
            {
                this.dropDown.ClearValue(WidthProperty);
                // Example: a control Width of 200 gives a 160 label. If Width was never set it is
                // NaN, so the label width is NaN as well, which means automatic.
                this.dropDown.m_tbLabel.Width = this.Width - 40;
            }
        }

        /// <summary>
        /// Computes the width of the control according to the (currently) longest preset name
        /// </summary>
        /// <param name="o_dWidth">The new computed width</param>
        /// <returns>True if successful, false otherwise</returns>
        private static bool ComputePresetNameWidth(ref double o_dWidth, UserDropDownButton i_ctrl)
        {
            // Returns false, leaving o_dWidth unchanged, when no shared manager exists or it
            // reports no longest name.
            PresetManager PM = PresetManager.SharedPresetManager;

            if (PM == null)
            {
                return false;
            }

            string strLongestPresetName = PresetManager.SharedPresetManager.LongestName;
            if (string.IsNullOrEmpty(strLongestPresetName))
            {
                return false;
            }

            o_dWidth = i_ctrl.ComputeBestWidth(strLongestPresetName);

            return true;
        }

        #endregion

        #region <<Public methods>>

        /// <summary>
        /// Apply initial Preset selection
        /// </summary>
        /// <param name="i_strInitialPath">Initial preset path</param>
        /// <returns>Selected preset element</returns>
        public FolderElement InitialSelection(string i_strInitialPath)
        {
            // Lookup order: exact path, then preset name, then the no-correction special case,
            // then the default preset by name. If all of these fail, the method returns null and
            // only the label is set.
            FolderElement tviSelected = null;
            string strUserDefaultPreset = Settings.Default.UserDefaultPreset;
            if (!string.IsNullOrEmpty(i_strInitialPath))
            {
                strUserDefaultPreset = i_strInitialPath;
            }
            // Unlike the width computation, this path assumes the shared manager exists and
            // dereferences it directly.
            PresetManager PM = PresetManager.SharedPresetManager;

            // try to select with specified strInitialPath
            tviSelected = PM.PresetsContainer.FindElement(strUserDefaultPreset);

            // try to find preset with specified strInitialPath as name
            if (tviSelected == null)
            {
                tviSelected = PM.PresetsContainer.Root.ContainsNamedPreset(strUserDefaultPreset);
            }

            // fall back to default preset if not selected yet
            if (tviSelected == null && (strUserDefaultPreset == LandeZa.OpticsPro.Properties.Resources.ResourceManager.GetString("Preset_NoCorrection", new System.Globalization.CultureInfo("en"))))
            {
                // Reached only when the requested text equals the English form of the
                // no-correction name. The lookup then uses the current-culture form through the
                // manager's own FindElement.
                tviSelected = PM.FindElement(LandeZa.OpticsPro.Properties.Resources.Preset_NoCorrection);
            }

            if (tviSelected == null)
            {
                // try to rollback to default preset
                tviSelected = PM.PresetsContainer.Root.ContainsNamedPreset(LandeZa.OpticsPro.Properties.Resources.Preset_Default);
            }

            // if it finally managed to find the preset in the tree, then, use it to initialize
            if (tviSelected != null)
            {
                // The label is updated before the delegate runs, so the handler sees the button
                // already showing the new name.
                UpdateLabelOnSelection(tviSelected);
                if (m_functPresetSelected != null)
                {
                    m_functPresetSelected(tviSelected);
                }
            }
            else
            {
                // set initial state to default state
                strUserDefaultPreset = LandeZa.OpticsPro.Properties.Resources.Preset_Default;
                // In this branch no delegate is called and null is returned, so the caller must
                // handle a missing selection.
                this.dropDown.SetButtonLabel(strUserDefaultPreset);
            }

            return tviSelected;
        }

        #endregion

        #region <<Virtual methods>>

        /// <summary>
        /// A null element is ignored, which leaves the previous label in place.
        /// </summary>
        protected override void UpdateLabelOnSelection(FolderElement i_tvi)
        {
            if (i_tvi == null)
            {
                return;
            }
            this.dropDown.SetButtonLabel(i_tvi.DisplayName);
        }
        
        #endregion	
    }
}
