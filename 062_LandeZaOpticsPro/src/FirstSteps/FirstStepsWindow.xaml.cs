/*
 * Shows the current first-steps page in a read-only rich text box. It gets a FirstStepsManager
 * from the service locator, and the handlers that use it check for null. Setting Item loads the
 * page: a cached FlowDocument is reused, otherwise an RTF resource is loaded from a pack URI built
 * from the localized language directory, with an "en" fallback. The loaded document is cached back
 * into the item. The buttons and the Closing event route through the manager instead of closing
 * the window directly.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.FirstSteps
{
    public partial class FirstStepsWindow : Window, INotifyPropertyChanged
    {
        private const string BaseResUriFmt = "pack://application:,,,/FirstSteps/RTF/{0}/{1}";

        /// <summary>
        /// {0} is the language directory and {1} the item's content text, which is used as the
        /// resource file name.
        /// </summary>
        private const string BasePlainResUriFmt = "pack://application:,,,/FirstSteps/RTF/Plain/{0}/{1}";

        FirstStepsManager firstStepsService;
        
        public FirstStepsWindow()
        {
            firstStepsService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<FirstStepsManager>();
            this.InitializeComponent();
            m_tbContent.IsReadOnly = true;
        }

        /// <summary>
        /// One empty document, shared by every window, that is used to blank the box.
        /// </summary>
        protected static FlowDocument NullDocument = new FlowDocument();

        protected void ClearRTFContent()
        {
            m_tbContent.Document = NullDocument;
        }

        protected void SetDocumentToRTFBox(FlowDocument i_doc)
        {
            m_tbContent.Document = i_doc;
        }

        /// <summary>
        /// Blanks the RTF box and then builds the item's element. Since BuildTextBlock always
        /// returns true, this returns true.
        /// </summary>
        protected bool SetTextBlockFromItem(FirstStepItem i_item)
        {
            ClearRTFContent();

            if (!i_item.BuildTextBlock())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resolves content in this order: a null item blanks the box; a cached Document is shown
        /// as is; otherwise an RTF resource is loaded. Returns false only when no resource could be
        /// loaded or parsing failed, and in that case the window's m_item is switched to its error
        /// text.
        /// </summary>
        protected bool SetRTFContentFromItem(FirstStepItem i_item)
        {
            if (i_item == null)
            {
                ClearRTFContent();
                return true;
            }

            FlowDocument doc = i_item.Document;
            if (doc != null)
            {
                SetDocumentToRTFBox(doc);
                return true;
            }

            String strRTF = null;
            String strRTF_Default = null;

            if ((m_item != null) && (!string.IsNullOrEmpty(i_item.ContentText)))
            {
                String strFmt = FirstStepsWindow.BasePlainResUriFmt;

                strRTF = String.Format(strFmt, Properties.Resources.FirstSteps_BaseLangDir, i_item.ContentText);
                strRTF_Default = String.Format(strFmt, "en", i_item.ContentText);
            }

            // Items with no content text (element-only items) get an empty box and count as
            // success.
            if (string.IsNullOrEmpty(strRTF))
            {
                ClearRTFContent();
                return true;
            }

            try
            {
                Uri uri = new Uri(strRTF);
                StreamResourceInfo info = null;

                try
                {
                    info = Application.GetResourceStream(uri);
                }
                catch
                {
                    info = null;
                }

                // The localized resource was missing or failed to open, so the "en" copy is tried
                // once.
                if (info == null)
                {
                    uri = null;
                    if (!string.IsNullOrEmpty(strRTF_Default))
                    {
                        uri = new Uri(strRTF_Default);
                        try
                        {
                            info = Application.GetResourceStream(uri);
                        }
                        catch
                        {
                            info = null;
                        }
                    }
                }

                if (info == null)
                {
                    ClearRTFContent();
                    m_item.InvalidateRTF();
                    return false;
                }

                Stream s = info.Stream;

                doc = new FlowDocument();
                    
                // A range spanning the whole new document, so Load fills it with the parsed RTF.
                TextRange tr = new TextRange(doc.ContentStart, doc.ContentEnd);
                tr.Load(s, DataFormats.Rtf);
                // The parsed document is cached on the item, so showing the same item again skips
                // the resource load.
                i_item.Document = doc;
                SetDocumentToRTFBox(doc);
                return true;
            }
            catch
            {
                // A bad URI or an RTF parse error ends up here, and it is handled the same way as
                // a missing resource.
                ClearRTFContent();
                m_item.InvalidateRTF();
            }
            return false;
        }

        public FirstStepItem Item
        {
            get
            {
                return m_item;
            }
            set
            {
                // Stores the item before loading, since the loader reads m_item on its failure
                // paths, and only then notifies bindings.
                m_item = value;
                SetRTFContentFromItem(m_item);
                OnChangedProperty("Item");
            }
        }

        protected FirstStepItem m_item = FirstStepsManager.FirstStepUndef;
        /// <summary>
        /// Inverts the manager's Enabled flag. It reads false, and writes are ignored, when no
        /// manager was found.
        /// </summary>
        public bool DisableManager
        {
            get
            {
                return firstStepsService != null && !firstStepsService.Enabled;
            }
            set
            {
                if (firstStepsService == null) return;

                firstStepsService.Enabled = !value;
            }
        }

        private void DisableButton_Click(object sender, RoutedEventArgs e)
        {
            // The command is run only once the main window exists and is loaded. It gets false and
            // the main window as arguments.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                var firstStep = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<BaseCommand>("EnableFirstStepAssistantCommand");
                firstStep.Execute(false, Application.Current.MainWindow);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (firstStepsService != null)
                firstStepsService.CloseWindow();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnChangedProperty(string i_strPropName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(i_strPropName) );
            }
        }
        private void win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always cancelled so this window object survives, and the close is handed
            // to the manager's CloseWindow.
            e.Cancel = true;

             if (firstStepsService != null)
                firstStepsService.CloseWindow();
        }        
    }
}
