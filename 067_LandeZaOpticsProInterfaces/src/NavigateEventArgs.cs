/*
 * Event data carrying only a navigation direction, fixed at construction, with no CanExecute vote.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public class NavigateEventArgs
    {
        public NavigateEventArgs(NavigationDirection direction)
        {
            Direction = direction;
        }
        public NavigationDirection Direction { get; private set; }
    }
}
