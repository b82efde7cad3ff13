/*
 * Extends CheckBox with a set of appearance values, all stored as dependency properties: text, an
 * icon with its spacing and stretch, four images named Disabled, Over, Pressed and Released,
 * content alignment and margin, a maximum text width, and upper and lower colors and brushes in
 * plain, Over and Down variants. The class reads none of these values itself and has no logic;
 * they take effect only where a template or binding reads them. The metadata flags on each
 * registration decide whether a change triggers a new measure, arrange or render pass. Every
 * default comes from the registrations, not from the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelveNex.UI
{
    using Color = System.Windows.Media.Color;
    #region CheckButton class, to be subclassed in concrete applications
    /// <summary>
    /// Custom CheckBox supporting current design rules
    /// To be specialized as required
    /// </summary>
    public class LandeZaCheckButton : CheckBox
    {
        #region Fields

        /// <summary>
        /// Defaults to Center; the measure, arrange and render flags make WPF redo layout and
        /// drawing whenever this value changes.
        /// </summary>
        public static readonly DependencyProperty ContentHorizontalAlignmentProperty =
            DependencyProperty.Register("ContentHorizontalAlignment",
                                        typeof(HorizontalAlignment),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsMeasure|FrameworkPropertyMetadataOptions.AffectsArrange|FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The default is 3 on the left and right and 0 at the top and bottom; because the value
        /// affects layout, changing it re-runs measure and arrange.
        /// </summary>
        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register("ContentMargin",
                                        typeof(Thickness),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(new Thickness(3, 0, 3, 0), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Null by default; only AffectsRender is set, so swapping the image repaints the control
        /// but does not by itself start a new measure pass.
        /// </summary>
        public static readonly DependencyProperty DisabledImageProperty =
            DependencyProperty.Register("DisabledImage",
                                        typeof(ImageSource),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Unlike the four state images, IconSource is registered as affecting measure and arrange,
        /// so assigning or clearing it can change the control's size.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource",
                                        typeof(ImageSource),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure|FrameworkPropertyMetadataOptions.AffectsArrange|FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The default must be written as 0.0: DependencyProperty.Register checks the default
        /// against the double type and would reject a boxed int 0 with an exception when the class
        /// is initialized.
        /// </summary>
        public static readonly DependencyProperty IconSpacingProperty =
            DependencyProperty.Register("IconSpacing",
                                        typeof(double),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange|FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Uniform by default; the flag is render-only, so changing the stretch mode repaints
        /// without re-running layout.
        /// </summary>
        public static readonly DependencyProperty IconStretchProperty =
            DependencyProperty.Register("IconStretch",
                                        typeof(Stretch),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Stretch.Uniform, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// All six Color properties default to Gray and all six Brush properties default to White,
        /// and each one only affects rendering.
        /// </summary>
        public static readonly DependencyProperty LowerColorDownProperty =
            DependencyProperty.Register("LowerColorDown",
                                        typeof(Color),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Colors.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Registering with typeof(LandeZaCheckButton) as the owner makes this property available
        /// on this class and its subclasses.
        /// </summary>
        public static readonly DependencyProperty LowerColorOverProperty =
            DependencyProperty.Register("LowerColorOver",
                                        typeof(Color),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Colors.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// LowerColor holds a Color value, not a Brush, so anything that needs a Brush has to use
        /// LowerColorBrush or go through a converter.
        /// </summary>
        public static readonly DependencyProperty LowerColorProperty =
            DependencyProperty.Register("LowerColor",
                                        typeof(Color),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Colors.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Brushes.White is frozen, so the single default object shared by every instance cannot be
        /// modified through any one of them.
        /// </summary>
        public static readonly DependencyProperty LowerColorDownBrushProperty =
            DependencyProperty.Register("LowerColorDownBrush",
                                        typeof(Brush),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Render-only, like every brush here: changing it repaints the control but leaves layout
        /// alone.
        /// </summary>
        public static readonly DependencyProperty LowerColorOverBrushProperty =
            DependencyProperty.Register("LowerColorOverBrush",
                                        typeof(Brush),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// No change callback is registered, so setting this brush does not change LowerColor, and
        /// setting LowerColor does not change this brush; callers must keep the two in step
        /// themselves.
        /// </summary>
        public static readonly DependencyProperty LowerColorBrushProperty =
            DependencyProperty.Register("LowerColorBrush",
                                        typeof(Brush),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// PositiveInfinity means there is no width cap until a value is set; the property affects
        /// layout, so lowering it re-measures the control.
        /// </summary>
        public static readonly DependencyProperty MaxTextWidthProperty =
            DependencyProperty.Register("MaxTextWidth",
                                        typeof(double),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(double.PositiveInfinity, FrameworkPropertyMetadataOptions.AffectsMeasure|FrameworkPropertyMetadataOptions.AffectsArrange|FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Like the other three image properties, this one is null by default and only triggers a
        /// repaint when it changes.
        /// </summary>
        public static readonly DependencyProperty OverImageProperty =
            DependencyProperty.Register("OverImage",
                                        typeof(ImageSource),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Null until assigned; a change repaints the control without a new layout pass.
        /// </summary>
        public static readonly DependencyProperty PressedImageProperty =
            DependencyProperty.Register("PressedImage",
                                        typeof(ImageSource),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Null until assigned; like the other images, it is independent of IconSource.
        /// </summary>
        public static readonly DependencyProperty ReleasedImageProperty =
            DependencyProperty.Register("ReleasedImage",
                                        typeof(ImageSource),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Starts as an empty string rather than null, and it is a separate value from
        /// CheckBox.Content, so setting one leaves the other unchanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                        typeof(string),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure|FrameworkPropertyMetadataOptions.AffectsArrange|FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counterpart of LowerColorDown, with the same Gray default and render-only flag.
        /// </summary>
        public static readonly DependencyProperty UpperColorDownProperty =
            DependencyProperty.Register("UpperColorDown",
                                        typeof(Color),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Colors.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counterpart of LowerColorOver, also Gray by default and render-only.
        /// </summary>
        public static readonly DependencyProperty UpperColorOverProperty =
            DependencyProperty.Register("UpperColorOver",
                                        typeof(Color),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Colors.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counterpart of LowerColor; as with the lower colors, no callback links it to
        /// UpperColorBrush.
        /// </summary>
        public static readonly DependencyProperty UpperColorProperty =
            DependencyProperty.Register("UpperColor",
                                        typeof(Color),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Colors.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counterpart of LowerColorDownBrush, defaulting to the shared frozen White brush.
        /// </summary>
        public static readonly DependencyProperty UpperColorDownBrushProperty =
            DependencyProperty.Register("UpperColorDownBrush",
                                        typeof(Brush),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counterpart of LowerColorOverBrush, with the same White default.
        /// </summary>
        public static readonly DependencyProperty UpperColorOverBrushProperty =
            DependencyProperty.Register("UpperColorOverBrush",
                                        typeof(Brush),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Counterpart of LowerColorBrush; changing UpperColor never updates this brush.
        /// </summary>
        public static readonly DependencyProperty UpperColorBrushProperty =
            DependencyProperty.Register("UpperColorBrush",
                                        typeof(Brush),
                                        typeof(LandeZaCheckButton),
                                        new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region Constructors
        /// <summary>
        /// Empty on purpose: every default comes from the property metadata, and no static
        /// constructor overrides DefaultStyleKey, so theme style lookup uses the CheckBox key.
        /// </summary>
        public LandeZaCheckButton()
        {
        }
        #endregion

        #region Public properties
        /// <summary>
        /// As with every wrapper below, XAML and bindings call GetValue and SetValue directly and
        /// skip these accessors, so any logic added here would not run for them.
        /// </summary>
        public HorizontalAlignment ContentHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ContentHorizontalAlignmentProperty); }
            set { SetValue(ContentHorizontalAlignmentProperty, value); }
        }
        
        /// <summary>
        /// Thickness is a struct, so the getter returns a copy; changing a side of that copy does
        /// not change the control until the whole value is set back.
        /// </summary>
        public Thickness ContentMargin
        {
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }
                
        public ImageSource DisabledImage
        {
            get { return (ImageSource)GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }
                               
        /// <summary>
        /// The cast cannot fail, because SetValue rejects values that are not of the registered
        /// type; the getter returns either an ImageSource or null.
        /// </summary>
        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }
                
        /// <summary>
        /// Unboxes to double; because the property only accepts doubles, this cast always succeeds.
        /// </summary>
        public double IconSpacing
        {
            get { return (double)GetValue(IconSpacingProperty); }
            set { SetValue(IconSpacingProperty, value); }
        }

        public Stretch IconStretch
        {
            // Unboxes the enum value; it returns Uniform until something assigns a different
            // value.
            get { return (Stretch) GetValue(IconStretchProperty); }
            set { SetValue(IconStretchProperty, value); }
        }

        public Color LowerColor
        {
            get { return (Color) GetValue(LowerColorProperty); }
            set { SetValue(LowerColorProperty, value); }
        }

        public Color LowerColorDown
        {
            get { return (Color) GetValue(LowerColorDownProperty); }
            set { SetValue(LowerColorDownProperty, value); }
        }

        public Color LowerColorOver
        {
            get { return (Color) GetValue(LowerColorOverProperty); }
            set { SetValue(LowerColorOverProperty, value); }
        }

        public Brush LowerColorBrush
        {
            get { return (Brush) GetValue(LowerColorBrushProperty); }
            set { SetValue(LowerColorBrushProperty, value); }
        }

        public Brush LowerColorDownBrush
        {
            get { return (Brush) GetValue(LowerColorDownBrushProperty); }
            set { SetValue(LowerColorDownBrushProperty, value); }
        }

        public Brush LowerColorOverBrush
        {
            get { return (Brush) GetValue(LowerColorOverBrushProperty); }
            set { SetValue(LowerColorOverBrushProperty, value); }
        }
                                        
        /// <summary>
        /// Returns PositiveInfinity until a width is set.
        /// </summary>
        public double MaxTextWidth
        {
            get { return (double)GetValue(MaxTextWidthProperty); }
            set { SetValue(MaxTextWidthProperty, value); }
        }

        public ImageSource OverImage
        {
            get { return (ImageSource)GetValue(OverImageProperty); }
            set { SetValue(OverImageProperty, value); }
        }

        public ImageSource PressedImage
        {
            get { return (ImageSource)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }
                                        
        public ImageSource ReleasedImage
        {
            get { return (ImageSource)GetValue(ReleasedImageProperty); }
            set { SetValue(ReleasedImageProperty, value); }
        }

        /// <summary>
        /// Returns the empty string until text is set; a null can still be stored if assigned
        /// explicitly.
        /// </summary>
        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Returns Gray until set; reading it does not consult UpperColorBrush.
        /// </summary>
        public Color UpperColor
        {
            get { return (Color) GetValue(UpperColorProperty); }
            set { SetValue(UpperColorProperty, value); }
        }

        public Color UpperColorDown
        {
            get { return (Color) GetValue(UpperColorDownProperty); }
            set { SetValue(UpperColorDownProperty, value); }
        }

        public Color UpperColorOver
        {
            get { return (Color) GetValue(UpperColorOverProperty); }
            set { SetValue(UpperColorOverProperty, value); }
        }

        /// <summary>
        /// Returns the shared White brush until set; reading it does not consult UpperColor.
        /// </summary>
        public Brush UpperColorBrush
        {
            get { return (Brush) GetValue(UpperColorBrushProperty); }
            set { SetValue(UpperColorBrushProperty, value); }
        }

        public Brush UpperColorDownBrush
        {
            get { return (Brush) GetValue(UpperColorDownBrushProperty); }
            set { SetValue(UpperColorDownBrushProperty, value); }
        }

        public Brush UpperColorOverBrush
        {
            get { return (Brush) GetValue(UpperColorOverBrushProperty); }
            set { SetValue(UpperColorOverBrushProperty, value); }
        }


        #endregion
    }
    #endregion
}
