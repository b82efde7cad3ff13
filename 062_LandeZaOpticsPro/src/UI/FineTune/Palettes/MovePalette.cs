/*
 * Hosts the zoom and navigation tools in a fixed palette that cannot be dragged or dropped, and
 * passes zoom requests from its children on to the owning GPU frame. The constructor subscribes
 * OnZoomChange and then runs Init. Init builds a MovePaletteTools control, adds it to the rollups
 * and keeps its navigator. It also hooks preview filter changes on the viewer context so the
 * thumbnail is refreshed. SetThumbnail and ResetThumbnail switch the zoomer's enabled state
 * together with the navigator's content.
 */
using System;
using System.ComponentModel;
using System.Windows;

using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.DefaultTool;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    internal class MovePalette : Palette, INotifyPropertyChanged
    {
        private MovePaletteTools movePaletteTools;
        private NavigationControl navigationControl;

        public MovePalette(GpuFrameBase frame, String title) : base(frame, title)
        {
            ChangeZoomEvent += OnZoomChange;
            Init();
        }

        /// <summary>
        /// Wraps the routed DefaultTool.ChangeZoomEvent, with handlers attached to this palette
        /// element. It therefore receives zoom events that bubble up from any element inside the
        /// palette.
        /// </summary>
        public event DefaultTool.ZoomViewportRoutedEventHandler ChangeZoomEvent
        {
            add { AddHandler(DefaultTool.ChangeZoomEvent, value); }
            remove { RemoveHandler(DefaultTool.ChangeZoomEvent, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override bool CanDrag
        {
            get { return false; }
        }

        public override bool CanDrop
        {
            get { return false; }
        }

        public override CorrectionType CorrectionType
        {
            get { return default(CorrectionType); }
        }

        public NavigationControl NavigationControl
        {
            get { return navigationControl; }
        }

        public override PaletteType PaletteType
        {
            get { return PaletteType.Move; }
        }

        public void OnZoomChange(object sender, ZoomViewportRoutedEventArgs e)
        {
            var senderDependency = sender as DependencyObject;
            // Only zoom events raised by elements inside this palette are passed on; any other
            // sender, or one that is not a DependencyObject, is left unhandled.
            if (senderDependency == null || !IsAncestorOf(senderDependency)) { return; }

            // The original event is stopped here and a copy with the same values is raised on the
            // frame, so the frame's handlers see it coming from the frame itself.
            e.Handled = true;
            gpuFrameBase.RaiseEvent(new ZoomViewportRoutedEventArgs(e.Use, e.Area, e.ImagePoint, e.Zoom, e.ResetCursor, e.RoutedEvent));
        }

        public void ResetThumbnail()
        {
            // Clearing the navigator and disabling the zoomer go together, so no zooming is
            // offered while there is no thumbnail.
            navigationControl.Clear();
            movePaletteTools.Zoomer.IsEnabled = false;
        }

        public void SetThumbnail(IDopItem item)
        {
            movePaletteTools.Zoomer.IsEnabled = true;
            navigationControl.SetThumbnail(item);
        }

        private void Init()
        {
            // The frame becomes the tools control's DataContext, and the zoomer starts at a zoom
            // value of 1.
            movePaletteTools = new MovePaletteTools
            {
                DataContext = gpuFrameBase,
                Zoomer = { ZoomValue = 1 }
            };
            Rollups.Children.Add(movePaletteTools);
            navigationControl = movePaletteTools.Navigator;

            // Any change of preview filter makes the navigator fetch a fresh thumbnail.
            gpuFrameBase.ViewerContext.PreviewToolFilterChanged += OnPreviewToolFilterChanged;
        }

        private void OnPreviewToolFilterChanged(Interfaces.Preview.ICorrectionFilter correctionFilter)
        {
            navigationControl.UpdateThumbnail();
        }
    }
}
