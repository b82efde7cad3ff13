/*
 * A mask handle with an angle, visibility, mouse commands and an Offset method. PositionChanging
 * passes the sender and a PositionChangingEventArgs that handlers can cancel; separate events
 * report a changed position and a double-click.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Solvanex.Viewer.Interfaces
{
    public interface IMaskHandle
    {
        event Action<IMaskHandle, PositionChangingEventArgs> PositionChanging;

        event Action<IMaskHandle> PositionChanged;

        event Action MouseDoubleClicked;

        double Angle { get; set; }

        bool IsVisible { get; set; }

        ICommand MouseDownCommand { get; }

        ICommand MouseMoveCommand { get; }

        ICommand MouseUpCommand { get; }

        void Offset(Vector offset);
    }
}
