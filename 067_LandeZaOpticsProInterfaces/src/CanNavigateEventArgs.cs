/*
 * Carries the direction of a requested navigation; CanExecute starts false, so a handler must set
 * it to true to allow the move.
 */
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    public class CanNavigateEventArgs
    {
        public CanNavigateEventArgs(NavigationDirection direction)
        {
            Direction = direction;
            CanExecute = false;
        }

        public Boolean CanExecute { get; set; }
        public NavigationDirection Direction { get; private set; }
    }

}
