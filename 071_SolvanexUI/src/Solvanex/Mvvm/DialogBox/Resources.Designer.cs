namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    ///   Localized button captions of the message box (Resources.resx beside this file).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Solvanex.Mvvm.DialogBox.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Caption of the message box's "Abort" button.
        /// </summary>
        internal static string MessageBoxAbort
        {
            get { return ResourceManager.GetString("MessageBoxAbort", resourceCulture); }
        }

        /// <summary>
        ///   Caption of the message box's "Cancel" button.
        /// </summary>
        internal static string MessageBoxCancel
        {
            get { return ResourceManager.GetString("MessageBoxCancel", resourceCulture); }
        }

        /// <summary>
        ///   Caption of the message box's "Ignore" button.
        /// </summary>
        internal static string MessageBoxIgnore
        {
            get { return ResourceManager.GetString("MessageBoxIgnore", resourceCulture); }
        }

        /// <summary>
        ///   Caption of the message box's "No" button.
        /// </summary>
        internal static string MessageBoxNo
        {
            get { return ResourceManager.GetString("MessageBoxNo", resourceCulture); }
        }

        /// <summary>
        ///   Caption of the message box's "OK" button.
        /// </summary>
        internal static string MessageBoxOk
        {
            get { return ResourceManager.GetString("MessageBoxOk", resourceCulture); }
        }

        /// <summary>
        ///   Caption of the message box's "Retry" button.
        /// </summary>
        internal static string MessageBoxRetry
        {
            get { return ResourceManager.GetString("MessageBoxRetry", resourceCulture); }
        }

        /// <summary>
        ///   Caption of the message box's "Yes" button.
        /// </summary>
        internal static string MessageBoxYes
        {
            get { return ResourceManager.GetString("MessageBoxYes", resourceCulture); }
        }
    }
}
