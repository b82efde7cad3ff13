/*
 * Hosts a panel of preview tool buttons and disables it while the current image cannot be
 * processed, has a preview error, or belongs to a system preset being edited. Buttons are added
 * only during construction; afterwards, only the panel's enabled state follows context changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Viewing.Tools;

namespace LandeZa.OpticsPro.Builtins
{
  public partial class ToolsContainerBasic : UserControl
  {
    #region Constructor
    /// <summary>
    /// Builds the tool-button bar from the frame's non-standard tools and the tool selectors the
    /// correction parts export (crop, white balance picker, dust). It keeps the bar's enabled
    /// state in step with the customize context.
    /// </summary>
    public ToolsContainerBasic(GpuFrameBase i_frame)
    {
      InitializeComponent();
      if (m_borderContainer != null)
      {
        // The style is applied only if the resource is found; otherwise the border keeps its
        // default look.
        Style style = TryFindResource("ToolButtonsContainerBorder") as Style;
        if (style != null)
        {
          m_borderContainer.Style = style;
        }
      }
      if (i_frame != null)
      {               
        var nonStandardTools = i_frame.NonStandardTools;
        if (nonStandardTools != null)
          foreach (PreviewToolSelector tpreview in nonStandardTools)
          {
            // Frame-specific tools are added before the exported selectors; any built element that
            // is not a Control is dropped.
            var uiControl = tpreview.BuildUIElement(i_frame) as Control;
            if (uiControl != null)
              AddToPanel(uiControl);
          }
        foreach (PreviewToolSelector selector in ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModules<IPreviewToolSelector>().OfType<PreviewToolSelector>())
        {
          var uiControl = selector.BuildUIElement(i_frame) as Control;
          if (uiControl != null)
            AddToPanel(uiControl);
        }
      }

      var customContext = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<ICustomizeContextService>();
      // The handler re-evaluates the state on each context switch; the direct call covers the
      // context already current.
      customContext.CustomizeContextChanged += this.CustomizeContextChanged;
      UpdatePanelEnabledState(customContext.Context);
    }

    private void CustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
    {
      UpdatePanelEnabledState(newContext);
    }

    protected void AddToPanel(FrameworkElement i_element)
    {
      // Outside the vector fast style each zero margin side is raised to 1, so margin 0,2,0,0
      // becomes 1,2,1,1; the margin is reassigned only if a side changed.
      if (!PreviewToolSelector.UseVectorFastStyle)
      {
        var newMargin = i_element.Margin;

        if (newMargin.Left == 0)
          newMargin.Left = 1;
        if (newMargin.Right == 0)
          newMargin.Right = 1;
        if (newMargin.Top == 0)
          newMargin.Top = 1;
        if (newMargin.Bottom == 0)
          newMargin.Bottom = 1;

        if (!newMargin.Equals(i_element.Margin))
          i_element.Margin = newMargin;
      }

      m_panelContainer.Children.Add(i_element);
    }

    private void UpdatePanelEnabledState(ICustomizeContext newContext)
    {      
      // A null context leaves the enabled state unchanged.
      if (newContext != null)
      {
        var dopItem = newContext.Source.AssociatedItem;
        if (dopItem != null)
        {
          var dopMHolder = dopItem.Source as IDopMetadataHolder;
          if (dopMHolder != null)
          {
            // A null CannotProcessReason counts as Undefined; any other reason or a preview error
            // disables the panel and skips the preset check. Metadata must be non-null here.
            if ((dopMHolder.Metadata.CannotProcessReason ?? CannotProcessReason.Undefined) != CannotProcessReason.Undefined || newContext.HasPreviewError)
            {
              m_panelContainer.IsEnabled = false;
              return;
            }
          }
        }
        var presetEdition = newContext.Source as IPresetEdition;
        if (presetEdition == null)
        {
          m_panelContainer.IsEnabled = true;
        }
        else
        {          
          // A preset edition enables the panel only for non-system presets; any other source
          // enables it.
          m_panelContainer.IsEnabled = !presetEdition.AssociatedPreset.IsSystem;
        }
      }      
    }
    #endregion
  }
}
