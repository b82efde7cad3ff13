/*
 * A TextBox that carries two render-affecting flags, IsTracking and IsValid, and hands Undo and
 * Redo to its logical parent instead of handling them itself. The constructor binds both commands
 * to the two handlers below. The query handler asks the parent whether the command can run, the
 * execute handler runs it there, and both mark the event handled.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace PelveNex.UI
{
    public class LANDEZAEditBase : TextBox
    {
        /// <summary>
        /// Defaults to false; because of AffectsRender, any change to it redraws the box.
        /// </summary>
        public static readonly DependencyProperty IsTrackingProperty =
             DependencyProperty.Register("IsTracking",
                                         typeof(bool),
                                         typeof(LANDEZAEditBase),
                                         new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to true, so a new box counts as valid until something clears the flag.
        /// </summary>
        public static readonly DependencyProperty IsValidProperty =
             DependencyProperty.Register("IsValid",
                                         typeof(bool),
                                         typeof(LANDEZAEditBase),
                                         new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        protected string m_strLastValid;

        public LANDEZAEditBase()
        {
            // create undo/redo binding
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, UndoRedoExecute, CanUndoRedoExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, UndoRedoExecute, CanUndoRedoExecute));
        }

        public bool IsTracking
        {
            get { return (bool)GetValue(IsTrackingProperty); }
            set { SetValue(IsTrackingProperty, value); }
        }
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        protected void CanUndoRedoExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            RoutedUICommand cmd = e.Command as RoutedUICommand;
            if (cmd != null)
            {
                e.Handled = true;
                // Routing starts from the parent, so the query bubbles up from there and never
                // reaches this box's own binding again; starting at this box would re-enter this
                // same handler.
                IInputElement target = Parent as IInputElement;
                // When the parent is not an IInputElement, the event is still marked handled and
                // CanExecute keeps its default of false, so the command shows as unavailable.
                if (target != null)
                {
                    e.CanExecute = cmd.CanExecute(null, target);
                }
            }

        }
        protected void UndoRedoExecute(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedUICommand cmd = e.Command as RoutedUICommand;
            if (cmd != null)
            {
                e.Handled = true;
                IInputElement target = Parent as IInputElement;
                if (target != null)
                {
                    cmd.Execute(null, target);
                }
            }
        }
    }
}
