namespace Solvanex.Mvvm.Properties
{
    /// <summary>
    ///   The button captions for message boxes of other assemblies (e.g. the activation's own
    ///   message box), read from the captions of this assembly's message box
    ///   (Solvanex.Mvvm.DialogBox.Resources).
    /// </summary>
    public static class Resources
    {
        public static string Ok
        {
            get { return DialogBox.Resources.MessageBoxOk; }
        }

        public static string Cancel
        {
            get { return DialogBox.Resources.MessageBoxCancel; }
        }

        public static string Yes
        {
            get { return DialogBox.Resources.MessageBoxYes; }
        }

        public static string No
        {
            get { return DialogBox.Resources.MessageBoxNo; }
        }
    }
}
