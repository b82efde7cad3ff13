namespace PelveNex.UI.UI.Viewing.Display
{
    using System.Windows;
    using PelveNex.UI.Properties;

    /// <summary>
    /// Interaction logic for AsShot.xaml.
    /// </summary>
    public partial class AsShot
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AsShot"/> class.
        /// </summary>
        public AsShot()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsShot"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public AsShot(string text)
        {
            // Set default text
            if (string.IsNullOrEmpty(text))
            {
                // A null or empty label falls back to the localized AsShot resource, so the tag is
                // never blank.
                text = PelveNex.UI.Properties.Resources.AsShot;
            }

            this.InitializeComponent();
            // The text can be set only after InitializeComponent has created the tag element.
            this.m_tbTag.Text = text;
        }
    }
}
