/*
 * Declares the state every correction palette shows: whether the correction is active, available,
 * global auto, in preset edition or included in a preset, plus a visibility for active-only
 * content. These are WPF dependency properties so XAML and bindings can use them. Only
 * IsCorrectionActive has a public setter; subclasses set the rest. The constructor gives sliders
 * inside the palette a local style derived from the application's default slider style.
 */
using System.Windows;
using System.Windows.Controls;
using Solvanex.UI.Behaviors;
using PelveNex.UI.Interfaces;
using Application = System.Windows.Application;
using Slider = System.Windows.Controls.Slider;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// A palette that provide a layout for the various correction palettes.
    /// </summary>
    public class CorrectionPaletteBase : PaletteBase
    {
        /// <summary>
        /// Registered without metadata, so the booleans default to false and ActiveVisibility to
        /// Visible, the zero value of Visibility.
        /// </summary>
        public static readonly DependencyProperty IsCorrectionActiveProperty = DependencyProperty.Register("IsCorrectionActive", typeof(bool), typeof(CorrectionPaletteBase));
        public static readonly DependencyProperty IsCorrectionAvailableProperty = DependencyProperty.Register("IsCorrectionAvailable", typeof(bool), typeof(CorrectionPaletteBase));
        public static readonly DependencyProperty IsCorrectionGlobalAutoProperty = DependencyProperty.Register("IsCorrectionGlobalAuto", typeof(bool), typeof(CorrectionPaletteBase));
        public static readonly DependencyProperty IsCorrectionPresetEditionProperty = DependencyProperty.Register("IsCorrectionPresetEdition", typeof(bool), typeof(CorrectionPaletteBase));
        public static readonly DependencyProperty IsCorrectionPresetIncludedProperty = DependencyProperty.Register("IsCorrectionPresetIncluded", typeof(bool), typeof(CorrectionPaletteBase));
        public static readonly DependencyProperty ActiveVisibilityProperty = DependencyProperty.Register("ActiveVisibility", typeof(Visibility), typeof(CorrectionPaletteBase));

        public bool IsCorrectionActive
        {
            get { return (bool)GetValue(IsCorrectionActiveProperty); }
            set { SetValue(IsCorrectionActiveProperty, value); }
        }

        public bool IsCorrectionAvailable
        {
            get { return (bool)GetValue(IsCorrectionAvailableProperty); }
            protected set { SetValue(IsCorrectionAvailableProperty, value); }
        }

        public bool IsCorrectionGlobalAuto
        {
            get { return (bool)GetValue(IsCorrectionGlobalAutoProperty); }
            protected set { SetValue(IsCorrectionGlobalAutoProperty, value); }
        }

        public bool IsCorrectionPresetEdition
        {
            get { return (bool)GetValue(IsCorrectionPresetEditionProperty); }
            protected set { SetValue(IsCorrectionPresetEditionProperty, value); }
        }

        public bool IsCorrectionPresetIncluded
        {
            get { return (bool)GetValue(IsCorrectionPresetIncludedProperty); }
            protected set { SetValue(IsCorrectionPresetIncludedProperty, value); }
        }

        public Visibility ActiveVisibility
        {
            get { return (Visibility)GetValue(ActiveVisibilityProperty); }
            protected set { SetValue(ActiveVisibilityProperty, value); }
        }

        /// <summary>
        /// Settable only from inside this assembly.
        /// </summary>
        public IPreviewToolTarget PreviewToolTarget { get; internal set; }

        /// <summary>
        /// Application.Current must exist when a palette is built; without an application the
        /// resource lookup throws NullReferenceException.
        /// </summary>
        public CorrectionPaletteBase()
        {
            //Customize sliders style
            var defaultSliderStyle = Application.Current.Resources[typeof (Slider)] as Style;
            // Basing the style on the application style keeps its look; if no implicit slider
            // style exists, BasedOn is null and the new style starts from the control defaults.
            Style sliderStyle3 = new Style(typeof(Slider), defaultSliderStyle);
            sliderStyle3.Setters.Add(new Setter(NumericBoxBehavior.UseDefaultUndoRedoProperty, false));
            // Keyed by type, the style becomes the implicit style for every Slider under this
            // palette, replacing the application one only here, so those sliders turn off
            // NumericBoxBehavior's default undo and redo handling.
            this.Resources.Add(typeof (Slider), sliderStyle3);
        }
    }
}
