namespace LandeZa.OpticsPro.Export.Lightroom.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// The Lightroom export settings: the Lightroom version, the format and the output settings.
    /// </summary>
    public partial class LightroomExportControl : StackPanel
    {
        public LightroomExportControl()
        {
            this.InitializeComponent();
        }
    }
}
