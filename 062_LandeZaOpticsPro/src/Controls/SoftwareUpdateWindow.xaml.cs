using System.Windows;
using System.Windows.Controls;
using System;
using Solvanex.UI.Controls;
using PelveNex.SystemInfos;
using System.Windows.Navigation;
using System.Windows.Shell;
using LandeZa.OpticsPro.DopCommon.Helpers;
using System.Text;
using System.Text.RegularExpressions;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for SoftwareUpdateWindow.xaml
    /// </summary>
    public partial class SoftwareUpdateWindow : DopWindow
    {
        private bool mainHtmlLoaded;

        /// <summary>
        /// A null or empty releaseNotesB64 leaves the browser blank, so only the message is shown.
        /// </summary>
        public SoftwareUpdateWindow(string message, string releaseNotesB64)
        {
            InitializeComponent();
            DataContext = this;
            Message = message;

            if (releaseNotesB64 != null)
            {
                string releaseNotesHtml = null;
                // Convert & decode base64
                try
                {
                    if (String.IsNullOrEmpty(releaseNotesB64))
                        return;

                    // Invalid base64 throws here and is swallowed below, so releaseNotesHtml stays
                    // null and no notes are shown.
                    byte[] encodedDataAsBytes = Convert.FromBase64String(releaseNotesB64);
                    var encoding = new UTF8Encoding();
                    Decoder utf8Decoder = encoding.GetDecoder();
                    Int32 charCount = utf8Decoder.GetCharCount(encodedDataAsBytes, 0, encodedDataAsBytes.Length);
                    Char[] decodedChars = new Char[charCount];
                    utf8Decoder.GetChars(encodedDataAsBytes, 0, encodedDataAsBytes.Length,
                        decodedChars, 0);
                    releaseNotesHtml = new String(decodedChars);
                }
                catch 
                { 
                    // No exception should occur in release note display
                } 
                if (releaseNotesHtml == null)
                    return;
                // Post processing of content to prevent WebBrowser target blank link
                // Webbrowser does not handle _blank ever. Not the Desktop one, nor the WPF one.
                // In the WPF one, they removed the accessor for links target so you cannot change it.
                // it's a bad idea according to https://webaccessibility.dlapiper.com/linktargets.html
                // So we have removed _blank by _self
                releaseNotesHtml = Regex.Replace(releaseNotesHtml,"_[Bb][Ll][Aa][Nn][Kk]", "_self");
                // Every "_blank" in any letter case has been rewritten, not only link targets. The
                // first Navigating event, raised by this call, runs while mainHtmlLoaded is still
                // false, so this load stays in the control.
                WebBrowser.NavigateToString(releaseNotesHtml);
            }
        }

        public string Message { get; set; }

        private void NoClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void YesClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;

            Close();
        }

        // WebBrowser control: We want to open page in the browser and not within the window
        private void OnWebBrowserNavigated(object sender, NavigationEventArgs e)
        {
            // After the notes have loaded once, every later navigation is redirected outside the
            // window.
            mainHtmlLoaded = true;
        }

        private void OnWebBrowserNavigating(object sender, NavigatingCancelEventArgs e)
        {
            if (mainHtmlLoaded == true) // do not open the browser to relaunch the release notes.
            {
                // The link is handed to the system's default handler, and cancelling keeps the
                // release notes shown here.
                ProcessHelper.Instance.TryStart(e.Uri.AbsoluteUri, null);
                e.Cancel = true;
            }
        }
    }
}
