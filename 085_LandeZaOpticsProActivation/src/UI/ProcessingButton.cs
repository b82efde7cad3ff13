/*
 * Extends the standard button with an IsProcessing flag, registered as a bool dependency property
 * defaulting to false, so styles, triggers and bindings can set or react to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class ProcessingButton : Button
    {
        public static DependencyProperty IsProcessingProperty = DependencyProperty.Register( "IsProcessing",
                                                                                             typeof( bool ),
                                                                                             typeof( ProcessingButton ),
                                                                                             new PropertyMetadata( false ) );

        public bool IsProcessing
        {
            // Bindings and styles use GetValue and SetValue directly, so logic placed in these
            // accessors would not run for them.
            get { return (bool)GetValue( IsProcessingProperty ); }
            set { SetValue( IsProcessingProperty, value ); }
        }
    }
}
