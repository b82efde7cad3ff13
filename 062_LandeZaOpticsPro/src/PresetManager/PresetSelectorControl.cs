using System;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.PresetManager
{
    /// <summary>
    /// Same selection rules as SynchronizedPresetSelector, except there is no no-correction
    /// fallback and no auto-sizing.
    /// </summary>
    public class PresetSelectorControl : UserControlPresetSelector
    {
        public PresetSelectorControl()
        {
            this.dropDown.SetChromed(false);
        }

        /// <summary>
        /// Apply initial Preset selection
        /// </summary>
        /// <param name="i_strInitialPath">Initial preset path</param>
        /// <returns>Selected preset element</returns>
        public FolderElement InitialSelection(string i_strInitialPath)
        {
            FolderElement tviSelected = null;
            string strUserDefaultPreset = Settings.Default.UserDefaultPreset;
            if (!string.IsNullOrEmpty(i_strInitialPath))
            {
                strUserDefaultPreset = i_strInitialPath;
            }
            PresetManager PM = PresetManager.SharedPresetManager;

            // try to select with specified strInitialPath
            tviSelected = PM.PresetsContainer.FindElement(strUserDefaultPreset);

            // try to find preset with specified strInitialPath as name
            if (tviSelected == null)
            {
                // Falls back to matching by preset name when the string is not a path in the tree.
                tviSelected = PM.PresetsContainer.Root.ContainsNamedPreset(strUserDefaultPreset);
            }

            if (tviSelected == null)
            {
                // try to rollback to default preset
                tviSelected = PM.PresetsContainer.Root.ContainsNamedPreset(LandeZa.OpticsPro.Properties.Resources.Preset_Default);
            }

            // if it finally managed to find the preset in the tree, then, use it to initialize
            if (tviSelected != null)
            {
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
                // When nothing matches, only the label shows the default name; the return value is
                // null and the delegate is not called.
                this.dropDown.SetButtonLabel(strUserDefaultPreset);
            }

            return tviSelected;
        }

        /// <summary>
        /// Looks up by path only, unlike InitialSelection, so a value that only matches a preset
        /// name returns false.
        /// </summary>
        public static Boolean Contains(String name)        
        {
            Boolean found = false;
            PresetManager pm = PresetManager.SharedPresetManager;
            FolderElement preset = pm.PresetsContainer.FindElement(name);
            if (preset != null)
            {
                found = true;
            }
            return found;
        }
        
        protected override void UpdateLabelOnSelection(FolderElement i_tvi)
        {
            if (i_tvi == null)
            {
                return;
            }
            this.dropDown.SetButtonLabel(i_tvi.DisplayName);
        }
    }
}
