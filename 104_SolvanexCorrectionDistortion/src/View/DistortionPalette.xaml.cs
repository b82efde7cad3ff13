/*
 * Routes clicks on the items of the palette's two distortion-type combo boxes to the view model.
 * Once a box's item containers exist, a mouse-up handler is attached to each item. That handler
 * reads the item's enum content and calls the matching edit method on the DistortionViewModel held
 * in DataContext.
 */
using System.Windows;
using System.Windows.Input;
using Solvanex.Correction.Common.Behaviors;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Distortion.ViewModel;

namespace Solvanex.Correction.Distortion.View
{
    /// <summary>
    /// Interaction logic for DistortionPalette.xaml
    /// </summary>
    internal partial class DistortionPalette : CorrectionPaletteBase<DistortionViewModel>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DistortionPalette"/> class.
        /// </summary>
        public DistortionPalette()
        {
            // Builds the controls declared in the XAML, including the two combo boxes used by the
            // handlers below.
            InitializeComponent();
        }
        #endregion

        #region Events
        /// <summary>
        /// Each box's item containers are created by its generator, possibly after the box has
        /// loaded, so item handlers wait for the generator's status instead of being attached here.
        /// </summary>
        private void CurrentSwitchDistortionType_Loaded(object sender, RoutedEventArgs e)
        {
            CurrentSwitchDistortionType.ItemContainerGenerator.StatusChanged +=
                SwitchDistortionTypeItemContainerGeneratorStatusChanged;
            CurrentManualDistortionType.ItemContainerGenerator.StatusChanged +=
                ManualDistortionTypeItemContainerGeneratorStatusChanged;
        }


        private void SwitchDistortionTypeItemContainerGeneratorStatusChanged(object sender, System.EventArgs e)
        {
            // StatusChanged is raised for other states too; only at ContainersGenerated can
            // ContainerFromIndex hand back the item containers.
            if (CurrentSwitchDistortionType.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < CurrentSwitchDistortionType.Items.Count; i++)
                {
                    System.Windows.Controls.ComboBoxItem comboItem =
                        CurrentSwitchDistortionType.ItemContainerGenerator.ContainerFromIndex(i) as
                        System.Windows.Controls.ComboBoxItem;
                    // Preview mouse-up is raised even when the clicked item is already selected,
                    // so a click on the shown entry still reaches the view model, which a change
                    // of selection alone would not report.
                    comboItem.PreviewMouseLeftButtonUp += SwitchItemPreviewMouseLeftButtonUp;
                }
            }
        }

        private void ManualDistortionTypeItemContainerGeneratorStatusChanged(object sender, System.EventArgs e)
        {
            if (CurrentManualDistortionType.ItemContainerGenerator.Status ==
                System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < CurrentManualDistortionType.Items.Count; i++)
                {
                    System.Windows.Controls.ComboBoxItem comboItem =
                        CurrentManualDistortionType.ItemContainerGenerator.ContainerFromIndex(i) as
                        System.Windows.Controls.ComboBoxItem;
                    // Same hook for the manual list, whose items are DistortionType values.
                    comboItem.PreviewMouseLeftButtonUp += ManualItemPreviewMouseLeftButtonUp;
                }
            }
        }

        private void SwitchItemPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var comboItem = sender as System.Windows.Controls.ComboBoxItem;
            var viewModel = DataContext as DistortionViewModel;

            // The view model applies the choice only while DistortionTypeAuto is set; its setter
            // then clears that flag and writes type and intensity. Example: with the auto flag on
            // and a caf present, Auto is shown, and clicking it stores type Auto at maximum
            // intensity.
            viewModel.OnSwitchDistortionTypeEdit((DistortionViewModel.SwitchDistortionType)comboItem.Content);
        }

        private void ManualItemPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var comboItem = sender as System.Windows.Controls.ComboBoxItem;
            var viewModel = DataContext as DistortionViewModel;

            // As above for the manual list: while the auto flag is set, the picked type is stored
            // with minimum intensity.
            viewModel.OnManualDistortionTypeEdit((DistortionType)comboItem.Content);
        }
        #endregion
    }
}
