using System;
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// This class is a visual ghost to be displayed while drag to scroll event is triggered in the film scroll,
    /// it works as follow :
    /// 1. The visual ghost is created from the item we are trying to drag
    /// 2. The ghost shows and is then moved with the mouse
    /// 3. We can destroy the ghost by pressing escape
    /// 4. We can destroy the ghost when we release the mouse
    /// </summary>
    internal class FilmStripGhostController : IFilmStripGhostController
    {
        #region Fields

        private readonly IVisualGhostFactory ghostFactory;

        private Window ghostWindow;

        #endregion

        #region Constructors

        /// <summary>
        /// The factory is required because every ghost window is produced by it.
        /// </summary>
        public FilmStripGhostController(IVisualGhostFactory ghostFactory)
        {
            if (ghostFactory == null)
            {
                throw new ArgumentNullException("ghostFactory");
            }
            this.ghostFactory = ghostFactory;
        }

        #endregion

        public bool GhostExists => this.ghostWindow != null;

        public event Action GhostClosed;

        public void MoveGhostTo(Point point)
        {
            if (this.GhostExists)
            {
                this.ghostWindow.Left = point.X;
                this.ghostWindow.Top  = point.Y;
            }
        }

        /// <summary>
        /// Addition method for visual ghost creation
        /// from Dop1 code
        /// </summary>
        /// <param name="uiElement">Element to see during ghost show</param>
        /// <param name="initialPosition">Initial position of the window</param>
        public void CreateGhost(UIElement uiElement, Point initialPosition, Window parentWindow)
        {
            // Only one ghost exists at a time; a second call while one is shown is ignored,
            // keeping its position and content.
            if (!this.GhostExists)
            {
                this.ghostWindow = this.ghostFactory.Create(uiElement, parentWindow);
                // The handler is attached before Show so that an Escape press on the ghost window
                // is never missed.
                this.ghostWindow.KeyDown += this.OnKeyDown;
                this.ghostWindow.Left    =  initialPosition.X;
                this.ghostWindow.Top     =  initialPosition.Y;
                this.ghostWindow.Show();
            }
        }

        /// <summary>
        /// Addition method for visual ghost destroy
        /// from Dop1 code
        /// </summary>
        public void DestroyGhost()
        {
            if (this.GhostExists)
            {
                // Detached before closing so the closed window keeps no reference back to this
                // controller.
                this.ghostWindow.KeyDown -= this.OnKeyDown;
                this.ghostWindow.Close();
                // Clearing the field is what makes GhostExists false and allows a later
                // CreateGhost.
                this.ghostWindow =  null;
            }
        }

        /// <summary>
        /// Raised by the associated visual ghost when the key down event occured
        /// we only manage the situation where the user press escape key
        /// from Dop1 code
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Subscribers are told before the window closes, so they still see GhostExists as
                // true during the event.
                this.RaiseGhostClosed();
                this.DestroyGhost();
                // Marked handled so the Escape press is not processed further by other handlers.
                e.Handled = true;
            }
        }

        private void RaiseGhostClosed() => this.GhostClosed?.Invoke();
    }
}
