/*
 * Hosts the fine-tune image viewer together with a set of palettes that sit in the dock sites
 * around it or float on their own. AddPalette gives each palette one StackPanel docker per
 * existing dock site, records it in the palettes list, announces it through PaletteAdded and parks
 * it in the right-hand docker. ExternalInit must run after construction: it builds the tool bar,
 * creates the standard palettes, hooks viewer, preview-tool and preset-manager events, and passes
 * the current workspace back to the workspace service. WorkspaceChanged rebuilds the palette
 * layout from a workspace, and WorkspaceSaving writes the layout back. Preset editing events are
 * fanned out to every palette inside BeginInit/EndInit.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Controls;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.UI;
using LandeZa.OpticsPro.PresetManager;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.UI.UI.Viewing;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;
using PostSharp.Patterns.Diagnostics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace LandeZa.OpticsPro.UI.FineTune
{
    using Services = PelveNex.Extensibility.Services;
    [Log(AttributeExclude = true)]
    public class FineTuneFrame : Controls.DisplayGPU.GpuFrameBase, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Injected settings object, used for the FinetuneInfoOn subscription; UpdateFinetuneInfoOn
        /// and TranslateModeDescriptor read Settings.Default instead.
        /// </summary>
        private readonly LandeZa.OpticsPro.Properties.Settings settings;

        /// <summary>
        /// Created by CreateStandardPalettes, so it stays null until ExternalInit has run;
        /// RearrangeMovePalette and SpecificItemChanged check for that.
        /// </summary>
        private MovePalette movePalette;
        /// <summary>
        /// Grid flag; the setter pushes it to existing areas, and TranslateModeDescriptor applies
        /// it to areas created later.
        /// </summary>
        private bool m_bGridVisible;

        /// <summary>
        /// Non-null exactly while TogglePalettesVisibility has hidden the palettes; it holds only
        /// the palettes that were visible then, so ShowPalettes restores those and leaves the
        /// others collapsed.
        /// </summary>
        private List<Palette> m_lstHiddenPalettes;

        /// <summary>
        /// Every palette added through AddPalette, in the order added; FindPaletteByType and
        /// DeserializePalette return the first match in this order.
        /// </summary>
        private readonly IList<Palette> palettes;

        /// <summary>
        /// Resolved at field initialization and fed by the viewer's move and mouse-leave events
        /// hooked in ExternalInit.
        /// </summary>
        private readonly IPreviewColorPicker colorPicker = Services.Helper.ServiceLocator().GetModule<IPreviewColorPicker>();

        
        #endregion

        #region Constructors

        /// <summary>
        /// Uses the application's default settings instance.
        /// </summary>
        public FineTuneFrame()
            : this(LandeZa.OpticsPro.Properties.Settings.Default)
        {
        }

        /// <summary>
        /// Rejects null settings before any subscription is made, so the frame never exists
        /// half-hooked.
        /// </summary>
        private FineTuneFrame(Properties.Settings settings)
            : base(ApplicationNavigationTab.Customize)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.settings = settings;
            palettes = new List<Palette>();
            
            // Calls OnFinetuneInfoOnChanged whenever the FinetuneInfoOn setting changes.
            Settings.Subscribe(OnFinetuneInfoOnChanged, new Expression<Func<LandeZa.OpticsPro.Properties.Settings, object>>[] { x => x.FinetuneInfoOn });

            IWorkspaceService workspaceService = Services.Helper.ServiceLocator().GetModule<IWorkspaceService>();
            // Workspace handlers are hooked here, before ExternalInit creates the standard
            // palettes.
            workspaceService.WorkspaceChanged += WorkspaceChanged;
            workspaceService.WorkspaceSaving += WorkspaceSaving;

        }

        #endregion

        #region PreviewTool management
        
        /// <summary>
        /// CLR wrapper over the routed PreviewToolRoutedEvent; ExternalInit subscribes
        /// OnPreviewToolFire to it, so tool events raised inside the frame reach their tool.
        /// </summary>
        public event PreviewTool.PreviewToolRoutedEventHandler PreviewToolFired
        {
            // Provide CLR accessors for the event
            add { AddHandler(PreviewTool.PreviewToolRoutedEvent, value); }
            remove { RemoveHandler(PreviewTool.PreviewToolRoutedEvent, value); }
        }
		#endregion

        #region IsGridVisible

        public bool IsGridVisible
        {
            get
            {
                return m_bGridVisible;
            }
            set
            {
                // The value is stored first so that TranslateModeDescriptor uses it even when no
                // viewer exists yet to update.
                m_bGridVisible = value;

                // Existing areas are only updated when a viewer control exists, and the viewer is
                // refreshed once after all areas are set.
                if (ViewerContainer != null && ViewerContainer.Control != null)
                {
                    foreach (DisplayArea area in ViewerContainer.Control.DisplayAreasList)
                    {
                        area.IsGridOn = m_bGridVisible;
                    }
                    RefreshViewer();
                }
                // Notification is raised on every assignment, including when the value did not
                // change.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsGridVisible"));
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds the palette's show/hide entry (checked while the palette is visible) to a menu.
        /// </summary>
        public static void StaticAddPaletteToMenu(Palette palette, ContextMenu menu)
        {
            menu.Items.Add(new PaletteMenuItem(palette));
        }
        
        /// <summary>
        /// Order matters: dockers are created and registered before the palette joins the list and
        /// before PaletteAdded fires, so handlers already see its dockers.
        /// </summary>
        public void AddPalette([NotNull] Palette i_pal)
        {
            // One docker per Dock value (Left, Top, Right, Bottom) that has a dock site; docks
            // without a site get none.
            foreach (Dock dock in Enum.GetValues(typeof(Dock)))
            {
                DockSiteViewer dockSite = FindDockSite(dock);
                if (dockSite != null)
                {

                    StackPanel docker = new StackPanel();

                    // The base style gives each docker a 1-pixel bottom margin as a separator;
                    // this trigger drops the margin while the docker's ActualHeight is 0, so empty
                    // dockers take no room.
                    Trigger trigger = new Trigger { Property = ActualHeightProperty, Value = 0.0d };
                    trigger.Setters.Add(new Setter(MarginProperty, new Thickness(0.0d)));

                    Style style = new Style();
                    style.Triggers.Add(trigger);
                    style.Setters.Add(new Setter(MarginProperty, new Thickness(0.0,0.0,0.0,1d)));
                    docker.Style = style;

                    i_pal.SetDocker(dock, docker);
                    dockSite.DockSite.Children.Add(docker);
                }
            }

            palettes.Add(i_pal);

            OnPaletteAdded(i_pal);

            // Each new palette starts in the right-hand docker; if GetDocker returns null there,
            // the palette is left without a parent.
            var panel = i_pal.GetDocker(Dock.Right);
            if (panel != null)
            {
                panel.Children.Add(i_pal);
                this.AdjustDockViewerVisibility();
            }

            // Measuring with unlimited space gives the palette's natural width; the shared maximum
            // keeps the widest seen, e.g. widths 220 then 180 leave 220.
            i_pal.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Palette.s_dMaxWidth = Math.Max(i_pal.DesiredSize.Width, Palette.s_dMaxWidth);

        }


        /// <summary>
        /// A dock site is shown only when at least one non-floating palette assigned to it is
        /// visible; otherwise it is collapsed, e.g. a site whose only palette floats is collapsed.
        /// </summary>
        public override void AdjustDockViewerVisibility()
        {
            // Check dock sites visibility
            foreach (Dock dock in Enum.GetValues(typeof(Dock)))
            {
                DockSiteViewer dockViewer = FindDockSite(dock);
                if (dockViewer != null)
                {
                    Visibility dockVisibility = Visibility.Collapsed;

                    foreach (Palette palette in palettes)
                    {
                        if (!palette.Floating && palette.DockSite == dock && palette.Visibility == Visibility.Visible)
                        {
                            dockVisibility = Visibility.Visible;
                            break;
                        }
                    }

                    dockViewer.Visibility = dockVisibility;
                }
            }
        }

        /// <summary>
        /// Opens a modal dialog over the top-most main window, passing the existing palettes, and
        /// adds a custom palette with the chosen name.
        /// </summary>
        public void CreateUserPalette()
        {
            PaletteWindowDialog paletteWindow = new PaletteWindowDialog(Properties.Resources.PaletteCustom, String.Empty, palettes)
            {
                Owner = Services.Helper.MainWindow().TopMostWindow,
            };
            paletteWindow.ShowDialog();

            var validated = paletteWindow.DialogResult;

            // DialogResult is a nullable bool; both null (closed) and false (cancelled) abandon
            // the creation.
            if (validated == null || validated == false)
            {
                return;
            }

            AddCustomPalette(paletteWindow.PaletteName);
        }

        /// <summary>
        /// Strips a leading XML declaration and trims the rest, e.g. "&lt;?xml
        /// version=\"1.0\"?&gt;\n&lt;a/&gt;" gives "&lt;a/&gt;".
        /// </summary>
        public string DumpXmlHeader(string i_strData)
        {
            string strRes = i_strData;
            string strBeginMark = "<?xml";
            int begin = i_strData.IndexOf(strBeginMark);
            if (begin != -1)
            {
                string strEndMark = "?>";
                // The end mark is searched from the start of the string, not from the declaration.
                int end = i_strData.IndexOf(strEndMark);
                // A declaration start with no "?>" yields an empty string instead of the input.
                if (end == -1)
                {
                    return string.Empty;
                }
                strRes = i_strData.Substring(end + strEndMark.Length);
            }
            // Input without a declaration is returned trimmed but otherwise unchanged.
            strRes = strRes.Trim();
            return strRes;
        }

        public void ExternalInit()
        {
            ExternalInit("FineTune");
            // The tool bar shows the current preview tool's bar and its Preview, Reset, Close and
            // Apply buttons.
            ToolControlbarContainer toolControlbarContainer = new ToolControlbarContainer { DataContext = new ToolControlBarViewModel() };
            toolControlbarContainer.SetValue(DockPanel.DockProperty, Dock.Bottom);
            // Inserted at child index 2, so its place in the DockPanel layout depends on the
            // children already in ContainerFrame.
            ContainerFrame.Children.Insert(2, toolControlbarContainer);

            if (ViewerContainer != null && ViewerContainer.Control != null)
            {
                ViewerContainer.Control.SetVoidMessage(Properties.Resources.Preview_VoidMessage);
            }

            if (ViewerContainer != null && ViewerContainer.Control != null)
            {
                // Pointer moves over an area feed the colour picker, and leaving the viewer resets
                // it.
                ViewerContainer.Control.MoveAreaEvent +=
                    Control_MoveArea;
                ViewerContainer.Control.MouseLeave += Control_MouseLeave;
            }

            // Create finetune standard palettes
            CreateStandardPalettes();

            if (ViewerContainer != null)
            {
                // Rearrangements re-run the move-palette area lookup and reset the empty-viewer
                // message.
                ContainerRearranged += OnContainerRearranged;
            }

            PreviewToolFired += OnPreviewToolFire;

            PresetManager.PresetManager presetManager = PresetManager.PresetManager.SharedPresetManager;
            // Preset editing begin/end and select/deselect-all are fanned out to all palettes by
            // the handlers below.
            presetManager.BeginEditionEventHandler += OnBeginPresetEdit;
            presetManager.EndEditionEventHandler += OnEndPresetEdit;

            presetManager.SelectAllSettingsEventHandler += OnSelectAllSettingsPreset;
            presetManager.DeselectAllSettingsEventHandler += OnDeselectAllSettingsPreset;

            IWorkspaceService workspaceService =
                Services.Helper.ServiceLocator().GetModule<IWorkspaceService>();

            // Passes the current workspace back to ChangeWorkspace now that the standard palettes
            // exist; with no current workspace they keep the layout AddPalette gave them.
            if (workspaceService.CurrentWorkspace != null)
            {
                workspaceService.ChangeWorkspace(workspaceService.CurrentWorkspace);
            }

            // Applies the info-overlay setting to the areas that already exist.
            UpdateFinetuneInfoOn();

        }

        /// <summary>
        /// Returns the first palette whose docker for the given dock is the given panel, or null if
        /// none matches.
        /// </summary>
        public Palette FindPaletteByDocker(Dock i_dockSite, Panel i_docker)
        {
            Panel docker = null;

            // Palettes enumeration
            foreach (Palette pal in palettes)
            {
                docker = pal.GetDocker(i_dockSite);
                if ((docker != null) && (docker.Equals(i_docker)))
                {
                    return pal;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first palette, in add order, with both the palette type and the correction
        /// type given, or null.
        /// </summary>
        public Palette FindPaletteByType(PaletteType palType, CorrectionType corType)
        {
            foreach (Palette pal in palettes)
            {
                if (pal.PaletteType == palType && pal.CorrectionType == corType)
                {
                    return pal;
                }
            }

            return null;
        }

        /// <summary>
        /// BeginInit/EndInit bracket the changes to every palette; the two caught exception types
        /// are logged and swallowed so EndInit still runs.
        /// </summary>
        public void OnBeginPresetEdit(object sender, PresetRoutedEventArgs e)
        {
            this.BeginInit();
            try
            {
                foreach (Palette palette in palettes)
                {
                    palette.StartEditPreset();
                }
                DisplayedItemChanged();
            }
            catch (TargetInvocationException ex)
            {
                Log.Helper.Presets().Error(ex, "FineTuneFrame::OnBeginPresetEdit TargetInvocationException" + ex);
            }
            catch (ArgumentNullException argException)
            {
                Log.Helper.Presets().Error(argException, "FineTuneFrame::OnBeginPresetEdit ArgumentNullException" + argException);
            }
            this.EndInit();
        }

        public void OnContainerRearranged(object sender, RearrangeRoutedEventArgs e)
        {
            // Result is discarded here; the call resolves which area the move palette should
            // follow.
            RearrangeMovePalette(-1);

            if (ViewerContainer != null && !e.ChangingMode)
            {
                int iCount = e.RecalcAreaList.Count;
            }
            if (ViewerContainer != null && ViewerContainer.Control != null)
            {
                // The empty-viewer message is set again because the rearranged areas may be new.
                ViewerContainer.Control.SetVoidMessage(Properties.Resources.Preview_VoidMessage);
            }
        }

        /// <summary>
        /// Clears the check of every preset editor in every palette, with the same logging as the
        /// other preset handlers.
        /// </summary>
        public void OnDeselectAllSettingsPreset(object sender, PresetRoutedEventArgs e)
        {
            this.BeginInit();
            try
            {
                foreach (Palette palette in palettes)
                {
                    palette.CheckAllPresetEditors(false);
                }
            }
            catch (TargetInvocationException ex)
            {
                Log.Helper.Presets().Error(ex, "FineTuneFrame::OnDeselectAllSettingsPreset TargetInvocationException" + ex);
            }
            this.EndInit();
        }


        public void OnEndPresetEdit(object sender, PresetRoutedEventArgs e)
        {
            this.BeginInit();
            try
            {
                foreach (Palette palette in palettes)
                {
                    palette.EndEditPreset();
                }
                DisplayedItemChanged();
            }
            catch (TargetInvocationException ex)
            {
                Log.Helper.Presets().Error(ex, "FineTuneFrame::OnEndPresetEdit TargetInvocationException" + ex);
            }
            catch (ArgumentNullException argException)
            {
                Log.Helper.Presets().Error(argException, "FineTuneFrame::OnEndPresetEdit ArgumentNullException" + argException);
            }
            this.EndInit();
        }

        /// <summary>
        /// Events with no tool are ignored; otherwise the tool handles its own context and tracking
        /// state.
        /// </summary>
        public void OnPreviewToolFire(object sender, PreviewToolRoutedEventArgs e)
        {
            if (e.Tool != null)
            {
                e.Tool.HandleRoutedEvent(e.Context, e.Tracking);
            }

        }

        /// <summary>
        /// Checks every preset editor in every palette.
        /// </summary>
        public void OnSelectAllSettingsPreset(object sender, PresetRoutedEventArgs e)
        {
            this.BeginInit();
            try
            {
                foreach (Palette palette in palettes)
                {
                    palette.CheckAllPresetEditors(true);
                }
            }
            catch (TargetInvocationException ex)
            {
                Log.Helper.Presets().Error(ex, "FineTuneFrame::OnSelectAllSettingsPreset Exception" + ex);
            }
            this.EndInit();
        }

        /// <summary>
        /// Only custom palettes are removed: any other palette casts to null, which RemovePalette
        /// ignores.
        /// </summary>
        public void RemoveCustomPalette([NotNull] Palette i_pal)
        {
            MyPalette custom = i_pal as MyPalette;
            RemovePalette(custom);
        }

        /// <summary>
        /// Reverse of AddPalette: the palette leaves the list and PaletteRemoved fires before its
        /// dockers are torn down and it is disposed.
        /// </summary>
        public void RemovePalette(Palette palette)
        {
            if (palette == null)
            {
                return;
            }

            palettes.Remove(palette);

            OnPaletteRemoved(palette);

            // For each dock site, the palette's docker record is cleared, the palette is detached
            // if it currently sits in that docker, and the docker is removed from the site.
            foreach (Dock dock in Enum.GetValues(typeof(Dock)))
            {
                DockSiteViewer dockViewer = FindDockSite(dock);
                if (dockViewer != null)
                {
                    Panel docker = palette.GetDocker(dock);

                    if (docker != null)
                    {
                        palette.ResetDocker(dock);
                        if (palette.Parent == docker)
                        {
                            docker.Children.Remove(palette);
                        }
                        dockViewer.DockSite.Children.Remove(docker);
                        docker = null;
                    }
                }
            }

            // A palette that was not in the list is still torn down and disposed.
            palette.Dispose();
        }

        public void TogglePalettesVisibility()
        {
            // The hidden-palettes list doubles as the toggle state: non-null means the palettes
            // are currently hidden.
            if (m_lstHiddenPalettes != null)
                ShowPalettes();
            else
                HidePalettes();
        }
        /// <summary>
        /// Shows every palette through ForceVisible or collapses all of them, then recomputes
        /// dock-site visibility and returns keyboard focus to the main window; the toggle state is
        /// left unchanged.
        /// </summary>
        public void UpdateAfterCommand(bool isShow)
        {
            this.BeginInit();

            if (isShow)
            {
                foreach (Palette palette in palettes)
                {
                    palette.ForceVisible(false);
                }
            }
            else
            {
                foreach (Palette palette in palettes)
                {
                    palette.Visibility = Visibility.Collapsed;
                }
            }

            AdjustDockViewerVisibility();

            Keyboard.Focus(MainWindow.MainWin);

            this.EndInit();
        }

        /// <summary>
        /// Each new area is tagged with a full-corrected info string derived from its mode and from
        /// whether the context has an intermediate preview.
        /// </summary>
        protected override DisplayArea CreateArea(ModeDescriptorElement modeDescriptorElement, ViewerContext viewerContext, bool multiAreaMode)
        {
            DisplayArea area = new DisplayArea(modeDescriptorElement, ZoomManager, viewerContext, multiAreaMode);
            string szFullCorrectedTag = ConvertModeToFullCorrectedInfoString(modeDescriptorElement, ViewerContext.HasIntermediatePreview);
            area.SetFullCorrectedInfoTag(szFullCorrectedTag);
            return area;
        }

        /// <summary>
        /// Picks the display area the move palette should follow: -1 means let the viewer choose
        /// the area for full-correct mode.
        /// </summary>
        protected DisplayArea RearrangeMovePalette(int i_iWantArea)
        {
            DisplayArea moveArea = null;

            int iAreaIndex = -1;
            int wantedArea = i_iWantArea;

            if (wantedArea != -1)
            {
                iAreaIndex = ViewerContainer.Control.FindAreaIndex((Int16)wantedArea);
            }
            else
            {
                wantedArea = ViewerContainer.Control.WantArea(ModeDescriptor.FullCorrectMode);
                // If the viewer returns the full-correct image index, that area's position is
                // looked up; any other answer falls back to the first area, index 0.
                if (wantedArea == ModeDescriptor.FullCorrectMode.ImageIndex)
                {
                    iAreaIndex = ViewerContainer.Control.FindAreaIndex((Int16)wantedArea);
                }
                else
                {
                    iAreaIndex = 0;
                }
            }

            // Null comes back when there is no move palette, when the index lookup gives -1, or
            // when the viewer has no areas.
            if ((movePalette != null) && (iAreaIndex != -1))
            {
                if (ViewerContainer.Control.DisplayAreasList.Count > 0)
                {
                    moveArea = ViewerContainer.Control.DisplayAreasList[iAreaIndex];
                }
            }

            return moveArea;
        }

        /// <summary>
        /// Custom palettes are collected first because RemovePalette removes from the palettes
        /// list, and changing a List while enumerating it throws InvalidOperationException.
        /// </summary>
        protected void RemoveAllCustomPalettes()
        {
            List<MyPalette> customPalettes = new List<MyPalette>();

            foreach (Palette pal in palettes)
            {
                MyPalette custom = pal as MyPalette;
                if (custom != null)
                {
                    customPalettes.Add(custom);
                }
            }

            foreach (MyPalette custom in customPalettes)
            {
                RemovePalette(custom);
            }

            customPalettes.Clear();
        }

        /// <summary>
        /// Runs synchronously on the dispatcher: a missing item or one still processing clears the
        /// move palette's thumbnail, any other item supplies it.
        /// </summary>
        protected override void SpecificItemChanged(IDopInputItem item)
        {
            DispatcherHelper.Instance.DispatchSync(() =>
            {
                if ((item == null) || (item.ProcessingStatus == BatchStatus.Processing))
                {
                    if (movePalette != null)
                    {
                        movePalette.ResetThumbnail();
                    }
                }
                else
                {
                    if (movePalette != null)
                    {
                        movePalette.SetThumbnail(item);
                    }
                }
            }, DispatcherPriority.Normal);

        }

        /// <summary>
        /// Floating palette windows follow the frame's visibility; the focused element is saved
        /// first because activating the main window moves focus.
        /// </summary>
        protected override void SpecificVisibleChanged(bool i_bVisible)
        {
            // Because this methods is called in InitializeComponent !
            if (palettes == null)
            {
                return;
            }

            // Keep focus
            IInputElement element = Keyboard.FocusedElement;

            // Show/hide floating palettes
            foreach (Palette pal in palettes)
            {
                pal.ShowFloatingFrame(i_bVisible);
            }

            // Get back the focus to the main window
            if (i_bVisible)
            {
                MainWindow.MainWin.Activate();
            }

            // Try to get back the focus
            if (element != null)
            {
                Keyboard.Focus(element);
            }
        }

        /// <summary>
        /// Areas built by the base class receive the current grid flag and the info-overlay
        /// setting; a null list from the base is passed through.
        /// </summary>
        protected override List<DisplayArea> TranslateModeDescriptor(ModeDescriptor modeDescriptor)
        {
            List<DisplayArea> areaList = base.TranslateModeDescriptor(modeDescriptor);

            if (areaList == null)
            {
                return null;
            }

            foreach (DisplayArea area in areaList)
            {
                area.IsGridOn = m_bGridVisible;
                // When creating the areas in DisplayViewer.TranslateModeDescriptor we don't know where the UI is initialised
                // Setting the value here is a work around
                area.IsInfoOn = LandeZa.OpticsPro.Properties.Settings.Default.FinetuneInfoOn;

            }
            return areaList;
        }

        /// <summary>
        /// Remembers the palettes visible now, collapses them, and recomputes dock sites; finally
        /// keeps BeginInit/EndInit balanced if anything throws.
        /// </summary>
        private void HidePalettes()
        {
            BeginInit();

            try
            {
                m_lstHiddenPalettes = palettes.Where(x => x.Visibility == Visibility.Visible).ToList();
                m_lstHiddenPalettes.ForEach(x => x.Visibility = Visibility.Collapsed);

                this.AdjustDockViewerVisibility();
            }
            finally
            {
                EndInit();
            }
        }
        /// <summary>
        /// Restores only the remembered palettes; clearing the list in finally returns the toggle
        /// to its shown state even if a step throws.
        /// </summary>
        private void ShowPalettes()
        {
            if (m_lstHiddenPalettes != null)
            {
                BeginInit();

                try
                {
                    m_lstHiddenPalettes.ForEach(x => x.ForceVisible(false));
                    AdjustDockViewerVisibility();
                    Keyboard.Focus(MainWindow.MainWin);
                }
                finally
                {
                    EndInit();
                    m_lstHiddenPalettes = null;
                }
            }
        }

        /// <summary>
        /// The serialized palette's display name becomes the title, and the serialized data is
        /// passed to the new palette.
        /// </summary>
        private MyPalette AddCustomPalette(Workspace.Workspace.Palette serializedPalette)
        {
            MyPalette pal = new MyPalette(this, serializedPalette.DisplayName, serializedPalette);
            AddPalette(pal);
            return pal;
        }

        /// <summary>
        /// Creates an empty custom palette, with no serialized settings, under the given title.
        /// </summary>
        private MyPalette AddCustomPalette(string title)
        {
            MyPalette pal = new MyPalette(this, title, null);
            AddPalette(pal);
            return pal;
        }

        /// <summary>
        /// Single-dock version of AdjustDockViewerVisibility, used after a workspace load for each
        /// stored dock site; a dock with no site is ignored.
        /// </summary>
        private void AdjustDockViewerVisibility(Dock dock)
        {
            DockSiteViewer dockViewer = FindDockSite(dock);
            if (dockViewer == null)
            {
                return;
            }

            Visibility visibility =
                palettes.Where(
                    palette => !palette.Floating && palette.DockSite == dock)
                        .Any(palette => palette.Visibility == Visibility.Visible)
                    ? Visibility.Visible
                    : Visibility.Collapsed;

            dockViewer.Visibility = visibility;
        }

        private void Control_MouseLeave(object sender, EventArgs e)
        {
            colorPicker.ResetColorPicker();
        }

        private void Control_MoveArea(DisplayArea i_area, Point i_pt)
        {
            colorPicker.SetColorPickerAreaAndPosition(i_area, i_pt);
        }

        /// <summary>
        /// Palettes are added in this order, which is their order in the palettes list and in the
        /// right-hand docker.
        /// </summary>
        private void CreateStandardPalettes()
        {
            movePalette = new MovePalette(this, Properties.Resources.PaletteMoveZoom);
            AddPalette(movePalette);

            HistoPalette histoPalette = new HistoPalette(this, Properties.Resources.PaletteHistogram);
            AddPalette(histoPalette);

            ExifPalette exifPalette = new ExifPalette(this, Properties.Resources.PaletteEXIF);
            AddPalette(exifPalette);

            PresetPalette presetPalette = new PresetPalette(this, Properties.Resources.PalettePresets);
            AddPalette(presetPalette);

            // The Essential tools bar: the viewer's standard tools and the palettes' tool selectors.
            AddPalette(new ToolsPalette(this));

            foreach (Tuple<CorrectionType, string> standardPalette in StandardPalettes)
            {
                CorrectionPalette pal = new CorrectionPalette(this, standardPalette.Item1, standardPalette.Item2);
                AddPalette(pal);
                // Records whether each correction palette is visible right after being added.
                pal.ShouldDisplay = pal.Visibility == Visibility.Visible;
            }
        }

        /// <summary>
        /// The seven standard correction palettes, each pairing its correction type with its title,
        /// created in this order by CreateStandardPalettes.
        /// </summary>
        private static readonly
            List<Tuple<CorrectionType, string>> StandardPalettes = new List<Tuple<CorrectionType, string>>
                {
                    new Tuple<CorrectionType, string>(CorrectionType.EssentialTools,
                                                      Properties.Resources.PaletteEssentialTools),
                    new Tuple<CorrectionType, string>(CorrectionType.Light, Properties.Resources.PaletteLight),
                    new Tuple<CorrectionType, string>(CorrectionType.Color, Properties.Resources.PaletteColor),
                    new Tuple<CorrectionType, string>(CorrectionType.Detail, Properties.Resources.PaletteDetail),
                    new Tuple<CorrectionType, string>(CorrectionType.Geometry, Properties.Resources.PaletteGeometry),
                    new Tuple<CorrectionType, string>(CorrectionType.ViewPoint,
                                                      Properties.Resources.PaletteViewPoint),
                    new Tuple<CorrectionType, string>(CorrectionType.FilmPack,
                                                      Properties.Resources.PaletteFilmPack),
                };

        /// <summary>
        /// Custom palettes are always created anew; other types are matched to an existing palette:
        /// correction palettes by correction type, others by taking the first of that palette type.
        /// </summary>
        private Palette DeserializePalette(Workspace.Workspace.Palette serializedPalette, Dock? dockPosition = null)
        {
            Palette pal;
            if (serializedPalette.PaletteType == PaletteType.Custom)
            {
                pal = AddCustomPalette(serializedPalette);
            }
            else
            {
                IEnumerable<Palette> allpals = palettes.Where(e => e.PaletteType == serializedPalette.PaletteType);
                if (serializedPalette.PaletteType == PaletteType.Correction)
                {
                    pal = allpals.FirstOrDefault(e => e.CorrectionType == serializedPalette.CorrectionType);
                }
                else
                {
                    pal = allpals.FirstOrDefault();
                }
            }

            // A serialized palette with no match is logged and skipped, and null is returned.
            if (pal == null)
            {
                Log.Helper.OpticsPro().Warn("Unable to find palette matching constraints: {0}/{1}", serializedPalette.PaletteType,
                                   serializedPalette.CorrectionType);
                // Probably because of a registration issue. Ignore it.
            }
            else
            {
                // A dock position from a dock site is assigned before the stored settings are
                // applied; floating entries pass none.
                if (dockPosition.HasValue)
                {
                    pal.DockSite = dockPosition.Value;
                }
                pal.DeserializePaletteSettings(serializedPalette);

                // hide the palette when the module is not available for the current entitlement
                if (!Services.Helper.ServiceLocator().GetModule<ICorrectionTypeAvailabilityChecker>().IsAvailable(pal.CorrectionType))
                {
                    pal.Visibility = Visibility.Collapsed;
                }
            }
            return pal;
        }


        #region PropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// True when at least one palette, docked or floating, is visible.
        /// </summary>
        public bool HasVisiblePalettes
        {
            get { return palettes.Any(x => x.Visibility == Visibility.Visible); }
        }

        /// <summary>
        /// Exposes the live list itself, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<IPalette> Palettes
        {
            get { return palettes; }
        }
        
        #region Settings

        private LandeZa.OpticsPro.Properties.Settings Settings
        {
            get { return settings; }
        }
        
        #endregion
        
        #region Notifications
        /// <summary>
        /// WorkspaceReloaded fires at the end of WorkspaceChanged with the live palette list.
        /// </summary>
        public event Action<IEnumerable<IPalette>> WorkspaceReloaded;
        public event Action<IPalette> PaletteAdded;
        public event Action<IPalette> PaletteRemoved;

        /// <summary>
        /// Raises an "IsInfoVisible" change, then pushes the new setting to every area.
        /// </summary>
        private void OnFinetuneInfoOnChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("IsInfoVisible"));

            UpdateFinetuneInfoOn();
        }

        /// <summary>
        /// Reads FinetuneInfoOn from Settings.Default, and does nothing when no viewer control
        /// exists.
        /// </summary>
        private void UpdateFinetuneInfoOn()
        {
            if (ViewerContainer != null && ViewerContainer.Control != null)
            {
                foreach (DisplayArea area in ViewerContainer.Control.DisplayAreasList)
                {
                    area.IsInfoOn = LandeZa.OpticsPro.Properties.Settings.Default.FinetuneInfoOn;
                }
                RefreshViewer();
            }
        }

        private void OnPaletteAdded([NotNull] IPalette palette)
        {
            Action<IPalette> handler = PaletteAdded;
            if (handler != null)
            {
                handler(palette);
            }
        }

        private void OnPaletteRemoved([NotNull] IPalette palette)
        {
            Action<IPalette> handler = PaletteRemoved;
            if (handler != null)
            {
                handler(palette);
            }
        }

        /// <summary>
        /// The workspace is cast to the concrete Workspace type, so any other IWorkspace
        /// implementation throws InvalidCastException.
        /// </summary>
        private void WorkspaceChanged([NotNull] IWorkspace newIWorkspace)
        {
            var value = (Workspace.Workspace)newIWorkspace;

            // Custom palettes are copied to a separate list before removal because RemovePalette
            // changes the palettes list.
            List<Palette> customPalettes = palettes.Where(e => e.PaletteType == PaletteType.Custom).ToList();
            foreach (var palette in customPalettes)
                RemovePalette(palette);

            // Every remaining palette is cleared of ShouldDisplay before the workspace settings
            // are applied.
            foreach (Palette palette in palettes)
                palette.ShouldDisplay = false;

            // Hide dock sites unless otherwise specified
            foreach (DockSiteViewer dockSite in DocksArray)
            {
                dockSite.Visibility = Visibility.Visible;
                dockSite.SiteVisibility = Visibility.Collapsed;
            }

            // Deserialize dock sites palettes
            foreach (var dockSite in value.DockSites)
            {
                // Docked entries are deserialized with their dock site's position, in the stored
                // order.
                foreach (Workspace.Workspace.Palette serializedPalette in dockSite.Palettes)
                {
                    DeserializePalette(serializedPalette, dockSite.DockPosition);
                }

                DockSiteViewer viewer = FindDockSite(dockSite.DockPosition);
                viewer.SiteVisibility = dockSite.Visibility;
            }
            // Deserialize normal palettes
            foreach (Workspace.Workspace.Palette serializedPalette in value.Palettes)
            {
                DeserializePalette(serializedPalette);
            }

            // Only docks named in the workspace have their visibility recomputed from their
            // palettes.
            value.DockSites.ForEach(x => AdjustDockViewerVisibility(x.DockPosition));

            RaiseWorkspaceReloaded();
        }

        /// <summary>
        /// Each dock viewer is saved with its position, site visibility and the palettes in its
        /// dockers, in child order; palettes that are not docked go to the workspace's floating
        /// list.
        /// </summary>
        private void WorkspaceSaving([NotNull] IWorkspace savingIWorkspace)
        {
            var saved = (Workspace.Workspace)savingIWorkspace;

            // Save dock sites and docked palettes
            foreach (DockSiteViewer dockViewer in DocksArray)
            {
                var siteWsp = new Workspace.Workspace.DockSite();
                siteWsp.DockPosition = dockViewer.DockLocation;
                siteWsp.Visibility = dockViewer.SiteVisibility;

                foreach (Panel panel in dockViewer.DockSite.Children.OfType<Panel>())
                {
                    // Only dockers holding exactly one child are saved, so empty dockers are
                    // skipped; that child is assumed to be a Palette.
                    if (panel.Children.Count == 1)
                    {
                        siteWsp.Palettes.Add(((Palette)panel.Children[0]).SerializePaletteSettings());
                    }
                }

                saved.DockSites.Add(siteWsp);
            }
            // Save floating palettes
            if (palettes != null)
                foreach (Palette palette in palettes)
                    if (!palette.IsDocked)
                        saved.Palettes.Add(palette.SerializePaletteSettings());
        }

        /// <summary>
        /// Handlers receive the live palettes list, not a copy.
        /// </summary>
        private void RaiseWorkspaceReloaded()
        {
            Action<IEnumerable<IPalette>> handler = WorkspaceReloaded;
            if (handler != null)
            {
                handler(palettes);
            }
        }
        #endregion

        #region RGB runtime management

        /// <summary>
        /// Handler signature for colour updates; the flags say which of the colour and visibility
        /// arguments apply.
        /// </summary>
        public delegate void RGBUpdateEventHandler(Color i_color, Visibility i_vis,
                                            RGBUpdateFlags i_flags);

        #endregion

        /// <summary>
        /// Bit flags that can be combined, e.g. RGBUseColor | RGBUseVisibility equals 3 and means
        /// both arguments apply.
        /// </summary>
        [Flags]
        public enum RGBUpdateFlags
        {
            RGBNone = 0,
            RGBUseColor = 1,
            RGBUseVisibility = 1 << 1,
        }
    }
}
