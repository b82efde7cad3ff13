/*
 * A preferences page that loads the raw and RGB output suffixes, the XMP sidecar flag and the
 * processor count into its controls, checks them and writes them back. The constructor reads
 * Settings.Default and sizes the processor slider from the optimizer. Validate runs CanValidate
 * first. Only when the suffixes pass does it store the slider value in the optimizer, save the
 * settings and have the output settings manager update suffixes in both the available and active
 * lists. Abort does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Extensibility;
using PelveNex.UI;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.UI
{
    using Services = PelveNex.Extensibility.Services;
    public partial class ProcessPrefsTab : IPreferenceTabPage
    {
        /// <summary>
        /// Resolved once, when the field is initialized. It supplies the slider's range and initial
        /// value and receives the chosen count in Validate.
        /// </summary>
        private readonly IProcessingOptimizer optimizer = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IProcessingOptimizer>(null);

        public ProcessPrefsTab()
        {
            InitializeComponent();

            tbSuffixForRaw.Text = Properties.Settings.Default.OutputSettingForRaw;
            tbSuffixForRGB.Text = Properties.Settings.Default.OutputSettingForRGB;
            btnXmp.IsChecked = Properties.Settings.Default.PrefsPreserveXMPSidecar;

            //force slider max to number of virtual CPUs
            sliderForProcessor.Maximum = optimizer.MaxProcessingUnitCount;
            //add one tick per cpucount
            sliderForProcessor.Ticks = new DoubleCollection();
            // Adds one tick at each whole number from 1 to Maximum, e.g. Maximum 8 gives ticks 1
            // through 8. A Maximum below 1 adds none.
            for (double i = 1; i <= sliderForProcessor.Maximum; i++)
            {
                sliderForProcessor.Ticks.Add(i);//add as a tick
            }

            //the slider is put at position = core count
            sliderForProcessor.EditValue = (double)optimizer.DesiredProcessingUnitCount;
        }

        private void OnResetRaw(object sender, RoutedEventArgs e)
        {
            // The reset buttons restore the raw suffix to "_raw" and the RGB suffix to empty.
            tbSuffixForRaw.Text = "_raw";
        }

        private void OnResetRGB(object sender, RoutedEventArgs e)
        {
            tbSuffixForRGB.Text = string.Empty;
        }

        /// <summary>
        /// Rejects any character from Path.GetInvalidFileNameChars, plus ';' and ','. On failure it
        /// points eltFocus at this box, replacing any earlier target. On success it leaves eltFocus
        /// unchanged.
        /// </summary>
        private bool _CheckInvalidChars(TextBox tb, ref IInputElement eltFocus)
        {
            if (tb.Text.IndexOfAny(Path.GetInvalidFileNameChars()) != -1
                || tb.Text.Contains(";") || tb.Text.Contains(","))
            {
                eltFocus = tb;
                return false;
            }
            return true;
        }

        public bool CanValidate(RadioButton i_btnToCheck)
        {
            IInputElement eltFocus = null;
            List<string> lstErrors = new List<string>();
            // The comparison ignores case, so "_RAW" and "_raw" collide, and so do two empty
            // boxes.
            if (string.Compare(tbSuffixForRaw.Text, tbSuffixForRGB.Text, true) == 0)
            {
                eltFocus = tbSuffixForRaw;
                lstErrors.Add(Properties.Resources.Preference_SameSuffix);
            }

            // Short-circuits: if the raw box fails, the RGB box is not checked. Focus then goes to
            // the raw box, and a single invalid-char error is added even if both boxes are bad.
            if (!_CheckInvalidChars(tbSuffixForRaw, ref eltFocus) || !_CheckInvalidChars(tbSuffixForRGB, ref eltFocus))
            {
                lstErrors.Add(Properties.Resources.Preference_InvalidChar);
            }

            if (lstErrors.Count > 0)
            {
                // Joins the errors with "\n\r" and prefixes each with "- ", e.g. two errors give
                // "- A\n\r- B".
                string strListError = "";
                int i = 0;
                foreach (string strError in lstErrors)
                {
                    if (i++ > 0)
                        strListError += "\n\r";
                    strListError += "- ";
                    strListError += strError;
                }

                LandeZaMessageBox.Show(strListError, MainWindowServiceExtension.MainWindow(Services.Helper).Title, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.Ok);

                // The optional radio button is set checked. Validate passes null here, so this
                // step is skipped on that path.
                if (i_btnToCheck != null)
                    i_btnToCheck.IsChecked = true;

                if (eltFocus != null) 
                    Keyboard.Focus(eltFocus);

                lstErrors.Clear();
                return false;
            }
            return true;
        }        

        #region IPreferenceTabPage Members

        public bool Validate()
        {
            IDopOutputSettingsManager outputSettingsManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopOutputSettingsManager>(null);

            // On failure, nothing is saved and the optimizer keeps its previous count.
            if (!CanValidate(null))
                return false;
            //set processor count
            optimizer.DesiredProcessingUnitCount = (uint)sliderForProcessor.EditValue;

            Properties.Settings.Default.PrefsPreserveXMPSidecar = btnXmp.IsChecked == true;

            Properties.Settings.Default.OutputSettingForRaw = tbSuffixForRaw.Text;
            Properties.Settings.Default.OutputSettingForRGB = tbSuffixForRGB.Text;

            // take care of changes in suffixes : update by replacing suffix
            outputSettingsManager.UpdateOutputSuffixes(outputSettingsManager.AvailableOutputSettings);
            outputSettingsManager.UpdateOutputSuffixes(outputSettingsManager.ActiveOutputSettings);

            return true;
        }

        public void Abort()
        {
        }

        #endregion
    }
}
