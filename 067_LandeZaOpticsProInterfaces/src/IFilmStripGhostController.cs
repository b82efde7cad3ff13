/*
 * Creates, moves and destroys a ghost for a UIElement over a parent window, with GhostExists and
 * GhostClosed reporting its state.
 */
using System;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces 
{
    public interface IFilmStripGhostController
    {
        bool GhostExists { get;}

        event Action GhostClosed;

        void MoveGhostTo(Point point);

        void CreateGhost(UIElement uiElement, Point initialPosition, Window parentWindow);

        void DestroyGhost();
    }
}
