/*
 * Hosts a vertical stack of docker panels, each of which wraps a Palette as its first child, and
 * lets callers reorder and navigate that stack. FindNextIndex walks the stack from a given docker
 * to the nearest visible palette docked at this site. The move methods reorder dockers by removing
 * and reinserting them. The event args class stores a list of display areas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Extensibility;
using PelveNex.UI.UI.Viewing;
using PelveNex.UI.UI.Viewing.Display;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
	public class ModeChangedEventArgs : EventArgs
    {
        private readonly List<DisplayArea> newAreas;

        public ModeChangedEventArgs( List<DisplayArea> newAreas )
		{
		    this.newAreas = newAreas;
		}
    }

    public partial class DockSiteViewer :UserControlDockSite
    {
        public DockSiteViewer()
        {
            InitializeComponent();
            // Shows the vertical scrollbar even when the stacked palettes fit.
            Scroller.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
        }

        public StackPanel DockSite
        {
            get { return DockSiteStackPanel; }
        }

        /// <summary>
        /// Returns -1 if the docker is null, is not in the stack, or has no qualifying neighbour;
        /// for example, a docker at index 2 moving up checks index 1, then 0.
        /// </summary>
        public int FindNextIndex( Panel docker, bool movingUp )
        {
            if ( docker == null )
            {
                return -1;
            }
            if ( !DockSiteStackPanel.Children.Contains( docker ) )
            {
                return -1;
            }
            int step = movingUp ? -1 : 1;
            int start = DockSiteStackPanel.Children.IndexOf( docker );
            start += step;
            // Finish is one step past the last valid index in the chosen direction, so the loop
            // never reads outside the children.
            int finish = movingUp ? -1 : DockSiteStackPanel.Children.Count;
            for ( int i = start; i != finish; i += step )
            {
                Panel p = DockSiteStackPanel.Children[i] as Panel;
                if ( p != null && p.Children.Count > 0 )
                {
                    Palette palette = p.Children[0] as Palette;
                    // Palettes docked at another location, and hidden palettes, are skipped.
                    if ( palette != null && palette.DockSite == DockLocation && palette.Visibility == Visibility.Visible )
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public void MoveDockerToBottom( Panel docker )
        {
            // For an empty stack this is -1, but the docker cannot be a child then, so the move
            // returns early.
            int lastItemIndex = DockSiteStackPanel.Children.Count - 1;
            MoveDockerToIndex( docker, lastItemIndex );
        }

        public void MoveDockerToIndex( Panel docker, int index )
        {
            if ( docker == null )
            {
                return;
            }
            if ( !DockSiteStackPanel.Children.Contains( docker ) )
            {
                return;
            }
            int currentIndex = DockSiteStackPanel.Children.IndexOf( docker );
            if ( currentIndex == index )
            {
                return;
            }
            // Removing first shifts later items down, so index is a position in the final order;
            // moving index 0 to 3 of four items appends the docker.
            DockSiteStackPanel.Children.RemoveAt( currentIndex );
            DockSiteStackPanel.Children.Insert( index, docker );
        }

        public void MoveDockerToTop( Panel docker )
        {
            MoveDockerToIndex( docker, 0 );
        }
    }
}
