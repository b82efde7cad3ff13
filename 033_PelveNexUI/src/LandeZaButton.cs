/*
 * Declares a Button subclass that holds only styling state: every field registers a dependency
 * property with a default, and every property is a get/set wrapper over one of them. There is no
 * drawing, layout or event code here, so the style or template that reads these properties decides
 * how they appear. The values cover content placement and spacing, the text and its maximum width,
 * an icon source plus one image per interaction state, and parallel Color and Brush sets for an
 * upper and a lower background part in the normal, over and down states. Properties that can
 * change content size (alignment, margin, icon source, spacing, text, maximum text width) request
 * measure, arrange and render when they change. The state images, icon stretch and all colours and
 * brushes request only a render.
 */
#region 

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace PelveNex.UI
{
    using Color = System.Windows.Media.Color;
    /// <summary>
    /// 按钮
    /// </summary><remarks>
    /// 按钮有四种状态：释放、经过、按下、禁用
    /// 
    /// 按钮的内容一般分作：图标部分和文字部分。
    /// 图标部分可以使用图片，也可以绘制成渐变背景。对于图标使用渐变背景的情况，背景部分分为上下两个部分
    /// 在鼠标经过、按下时两个部分采用的背景色不一样
    /// </remarks>
    public class LandeZaButton : Button
    {
        #region Fields

        /// <summary>
        /// Horizontal placement of the icon-and-text content inside the button, defaulting to
        /// Center; a change invalidates measure and arrange as well as render.
        /// </summary>
        public static readonly DependencyProperty ContentHorizontalAlignmentProperty =
            DependencyProperty.Register("ContentHorizontalAlignment", typeof (HorizontalAlignment), 
                                        typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(HorizontalAlignment.Center,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 内容（图标和文字）与按钮边界的距离
        /// </summary>
        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register("ContentMargin", typeof (Thickness), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(new Thickness(3, 0, 3, 0),
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 禁用状态时的图片
        /// </summary>
        public static readonly DependencyProperty DisabledImageProperty =
            DependencyProperty.Register("DisabledImage", typeof (ImageSource), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 图标的源
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof (ImageSource), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 图标与文字之间的距离
        /// </summary>
        public static readonly DependencyProperty IconSpacingProperty =
            DependencyProperty.Register("IconSpacing", typeof (double), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(0d,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 图标的拉伸类型
        /// </summary>
        public static readonly DependencyProperty IconStretchProperty =
            DependencyProperty.Register("IconStretch", typeof (Stretch), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Stretch.Uniform,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮背景色（Lower）
        /// </summary>
        public static readonly DependencyProperty LowerColorProperty =
            DependencyProperty.Register("LowerColor", typeof (Color), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Colors.Gray,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮按下时的背景色（Lower）
        /// </summary>
        public static readonly DependencyProperty LowerColorDownProperty =
            DependencyProperty.Register("LowerColorDown", typeof (Color), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Colors.Gray,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮鼠标经过时的背景色（Lower）
        /// </summary>
        public static readonly DependencyProperty LowerColorOverProperty =
            DependencyProperty.Register("LowerColorOver", typeof (Color), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Colors.Gray,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮背景色（Lower）
        /// </summary>
        public static readonly DependencyProperty LowerColorBrushProperty =
            DependencyProperty.Register("LowerColorBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮按下时的背景色（Lower）
        /// </summary>
        public static readonly DependencyProperty LowerColorDownBrushProperty =
            DependencyProperty.Register("LowerColorDownBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮鼠标经过时的背景色（Lower）
        /// </summary>
        public static readonly DependencyProperty LowerColorOverBrushProperty =
            DependencyProperty.Register("LowerColorOverBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 文字部分的最大宽度
        /// </summary>
        public static readonly DependencyProperty MaxTextWidthProperty =
            DependencyProperty.Register("MaxTextWidth", typeof (double), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(double.PositiveInfinity,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 鼠标指针位于按钮上方时的图片
        /// </summary>
        public static readonly DependencyProperty OverImageProperty =
            DependencyProperty.Register("OverImage", typeof (ImageSource), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按下时的图片
        /// </summary>
        public static readonly DependencyProperty PressedImageProperty =
            DependencyProperty.Register("PressedImage", typeof (ImageSource), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 释放时的图片
        /// </summary>
        public static readonly DependencyProperty ReleasedImageProperty =
            DependencyProperty.Register("ReleasedImage", typeof (ImageSource), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 文字内容
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof (string), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                      FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 文字颜色（ColorDown）
        /// </summary>
        public static readonly DependencyProperty TextColorDownBrushProperty =
            DependencyProperty.Register("TextColorDownBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 文字颜色（ColorOver）
        /// </summary>
        public static readonly DependencyProperty TextColorOverBrushProperty =
            DependencyProperty.Register("TextColorOverBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮鼠标经过时的背景色（Upper）
        /// </summary>
        public static readonly DependencyProperty UpperColorOverProperty =
            DependencyProperty.Register("UpperColorOver", typeof (Color), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Colors.Gray,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮按下时的背景色（Upper）
        /// </summary>
        public static readonly DependencyProperty UpperColorDownProperty =
            DependencyProperty.Register("UpperColorDown", typeof (Color), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Colors.Gray,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮背景色（Upper）
        /// </summary>
        public static readonly DependencyProperty UpperColorProperty =
            DependencyProperty.Register("UpperColor", typeof (Color), typeof (LandeZaButton), 
                                        new FrameworkPropertyMetadata(Colors.Gray,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮按下时的背景色（Upper）
        /// </summary>
        public static readonly DependencyProperty UpperColorDownBrushProperty =
            DependencyProperty.Register("UpperColorDownBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮鼠标经过时的背景色（Upper）
        /// </summary>
        public static readonly DependencyProperty UpperColorOverBrushProperty =
            DependencyProperty.Register("UpperColorOverBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// 按钮背景色（Upper）
        /// </summary>
        public static readonly DependencyProperty UpperColorBrushProperty =
            DependencyProperty.Register("UpperColorBrush", typeof (Brush), typeof (LandeZaButton),
                                        new FrameworkPropertyMetadata(Brushes.White,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion
      
        #region Properties

        /// <summary>
        /// XAML, bindings and styles set the dependency property directly and bypass these
        /// wrappers, so any logic added to a getter or setter here would not run for those paths.
        /// </summary>
        public HorizontalAlignment ContentHorizontalAlignment
        {
            get { return (HorizontalAlignment) GetValue(ContentHorizontalAlignmentProperty); }
            set { SetValue(ContentHorizontalAlignmentProperty, value); }
        }


        /// <summary>
        /// Thickness is a struct, so the getter returns a copy and changing a side on it does not
        /// affect the button; assign a whole new Thickness. The default is 3 left and right, 0 top
        /// and bottom.
        /// </summary>
        public Thickness ContentMargin
        {
            get { return (Thickness) GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }


        /// <summary>
        /// Default null. Like the other state images, its metadata requests only a render pass, not
        /// a new measure.
        /// </summary>
        public ImageSource DisabledImage
        {
            get { return (ImageSource) GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }


        /// <summary>
        /// The only image property whose change also invalidates measure and arrange, since it is
        /// the icon that takes up layout space.
        /// </summary>
        public ImageSource IconSource
        {
            get { return (ImageSource) GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }


        /// <summary>
        /// GetValue returns object, and the cast unboxes it; this holds because the property system
        /// only stores values of the registered type. No validation callback is registered, so any
        /// double, including a negative one, is stored as given; the default is 0.
        /// </summary>
        public double IconSpacing
        {
            get { return (double) GetValue(IconSpacingProperty); }
            set { SetValue(IconSpacingProperty, value); }
        }


        /// <summary>
        /// Defaults to Uniform, which scales the image to fit while keeping its aspect ratio.
        /// </summary>
        public Stretch IconStretch
        {
            get { return (Stretch) GetValue(IconStretchProperty); }
            set { SetValue(IconStretchProperty, value); }
        }


        /// <summary>
        /// Colour of the lower background part in the normal state. All six Color properties
        /// default to Gray, so the normal, over and down states look alike until they are set.
        /// </summary>
        public Color LowerColor
        {
            get { return (Color) GetValue(LowerColorProperty); }
            set { SetValue(LowerColorProperty, value); }
        }


        /// <summary>
        /// Lower part colour while pressed; no callback links it to LowerColorDownBrush, so setting
        /// one leaves the other unchanged.
        /// </summary>
        public Color LowerColorDown
        {
            get { return (Color) GetValue(LowerColorDownProperty); }
            set { SetValue(LowerColorDownProperty, value); }
        }


        /// <summary>
        /// Lower part colour while the pointer is over the button; independent of
        /// LowerColorOverBrush.
        /// </summary>
        public Color LowerColorOver
        {
            get { return (Color) GetValue(LowerColorOverProperty); }
            set { SetValue(LowerColorOverProperty, value); }
        }


        /// <summary>
        /// Default is Brushes.White, a frozen shared brush: modifying the returned default throws,
        /// so assign a new brush instead of editing it.
        /// </summary>
        public Brush LowerColorBrush
        {
            get { return (Brush) GetValue(LowerColorBrushProperty); }
            set { SetValue(LowerColorBrushProperty, value); }
        }


        /// <summary>
        /// Brush for the lower part while pressed; the Brush set defaults to White while the
        /// matching Color set defaults to Gray.
        /// </summary>
        public Brush LowerColorDownBrush
        {
            get { return (Brush) GetValue(LowerColorDownBrushProperty); }
            set { SetValue(LowerColorDownBrushProperty, value); }
        }


        /// <summary>
        /// Brush for the lower part under the pointer; no property callbacks are registered, so
        /// nothing keeps it in step with LowerColorOver.
        /// </summary>
        public Brush LowerColorOverBrush
        {
            get { return (Brush) GetValue(LowerColorOverBrushProperty); }
            set { SetValue(LowerColorOverBrushProperty, value); }
        }


        /// <summary>
        /// Defaults to positive infinity, so no finite cap applies until a value is set; a change
        /// re-runs measure and arrange.
        /// </summary>
        public double MaxTextWidth
        {
            get { return (double) GetValue(MaxTextWidthProperty); }
            set { SetValue(MaxTextWidthProperty, value); }
        }


        /// <summary>
        /// Default null. Only the property is stored here; choosing this image over the others on
        /// pointer hover is up to the style or template.
        /// </summary>
        public ImageSource OverImage
        {
            get { return (ImageSource) GetValue(OverImageProperty); }
            set { SetValue(OverImageProperty, value); }
        }


        /// <summary>
        /// Image for the pressed state; default null, and a change requests only a render.
        /// </summary>
        public ImageSource PressedImage
        {
            get { return (ImageSource) GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }


        /// <summary>
        /// Image for the released state; default null, like every image property here.
        /// </summary>
        public ImageSource ReleasedImage
        {
            get { return (ImageSource) GetValue(ReleasedImageProperty); }
            set { SetValue(ReleasedImageProperty, value); }
        }


        /// <summary>
        /// Defaults to an empty string rather than null, though null can still be assigned because
        /// no validation is registered.
        /// </summary>
        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        /// <summary>
        /// Colour of the upper background part in the normal state, paired with the lower part
        /// through LowerColor; both default to Gray.
        /// </summary>
        public Color UpperColor
        {
            get { return (Color) GetValue(UpperColorProperty); }
            set { SetValue(UpperColorProperty, value); }
        }


        /// <summary>
        /// Default Brushes.White, frozen and shared by every button that has not set its own brush.
        /// </summary>
        public Brush UpperColorBrush
        {
            get { return (Brush) GetValue(UpperColorBrushProperty); }
            set { SetValue(UpperColorBrushProperty, value); }
        }


        /// <summary>
        /// Upper part colour while pressed, separate from UpperColorDownBrush; changing one does
        /// not update the other.
        /// </summary>
        public Color UpperColorDown
        {
            get { return (Color) GetValue(UpperColorDownProperty); }
            set { SetValue(UpperColorDownProperty, value); }
        }


        /// <summary>
        /// Upper part brush while pressed; a change requests only a render pass.
        /// </summary>
        public Brush UpperColorDownBrush
        {
            get { return (Brush) GetValue(UpperColorDownBrushProperty); }
            set { SetValue(UpperColorDownBrushProperty, value); }
        }


        /// <summary>
        /// Upper part colour under the pointer; default Gray.
        /// </summary>
        public Color UpperColorOver
        {
            get { return (Color) GetValue(UpperColorOverProperty); }
            set { SetValue(UpperColorOverProperty, value); }
        }


        /// <summary>
        /// Upper part brush under the pointer; default White.
        /// </summary>
        public Brush UpperColorOverBrush
        {
            get { return (Brush) GetValue(UpperColorOverBrushProperty); }
            set { SetValue(UpperColorOverBrushProperty, value); }
        }


        /// <summary>
        /// Text brush under the pointer; the default White is the frozen shared brush, so replace
        /// it rather than modify it.
        /// </summary>
        public Brush TextColorOverBrush
        {
            get { return (Brush) GetValue(TextColorOverBrushProperty); }
            set { SetValue(TextColorOverBrushProperty, value); }
        }


        /// <summary>
        /// Text brush while pressed. Only the over and down states have a text brush property here;
        /// the normal text colour comes from elsewhere, such as the inherited Foreground.
        /// </summary>
        public Brush TextColorDownBrush
        {
            get { return (Brush) GetValue(TextColorDownBrushProperty); }
            set { SetValue(TextColorDownBrushProperty, value); }
        }



        #endregion
   
    }
}
