namespace LandeZa.OpticsPro.Controls
{
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for UserControlPluginWindow.xaml
   /// </summary>
   public partial class UserControlPluginWindow : UserControl
   {
      /// <summary>
      /// Initializes a new instance of the UserControlPluginWindow class
      /// </summary>
      public UserControlPluginWindow()
      {
         // Builds the XAML tree and assigns tabControl; any use of that field before this call
         // finds null.
         InitializeComponent();
      }
   }
}
