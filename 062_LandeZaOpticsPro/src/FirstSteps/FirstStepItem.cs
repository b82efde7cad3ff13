/*
 * Holds one first-steps page, either as a content string or as a ready UI element. The window uses
 * the content string as a resource file name and caches the RTF document it loads in Document.
 * Visibility properties tell the view which of the text or element parts to show. A single flag
 * backs both ShowAgain and its inverse DontShowAgain.
 */
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;

namespace LandeZa.OpticsPro.FirstSteps
{
    /// <summary>
    /// An instance class of a RTF step message or etc...
    /// </summary>
    public class FirstStepItem
    {
        System.Windows.Documents.FlowDocument m_document;
        string m_strContent;
        FrameworkElement m_eltContent;

        /// <summary>
        /// Switches the item to element mode with a fixed error text. Clearing the string collapses
        /// the text part and makes the window stop treating it as a resource name.
        /// </summary>
        public void InvalidateRTF()
        {
            m_strContent = null;

            var tb = new TextBlock();
            tb.Text = "Error loading information page";

            m_eltContent = tb;
        }

        public FlowDocument Document
        {
            get
            {
                return m_document;
            }
            set
            {
                m_document = value;
            }
        }

        public string ContentText
        {
            get
            {
                return m_strContent;
            }
        }

        public Visibility ContentTextVisibility
        {
            get
            {
                if (string.IsNullOrEmpty(m_strContent))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Turns the content string into a wrapping TextBlock, at most 800 units wide. The string
        /// is then dropped, so the item moves from text mode to element mode. Returns true without
        /// change if an element already exists, and it always returns true.
        /// </summary>
        public bool BuildTextBlock()
        {
            if (m_eltContent != null)
            {
                return true;
            }

            var tb = new TextBlock();
            // A null string gives an empty TextBlock rather than an exception.
            tb.Text = (m_strContent == null) ? string.Empty : m_strContent;
            tb.TextWrapping = System.Windows.TextWrapping.Wrap;
            tb.MaxWidth = 800;

            m_strContent = null;

            m_eltContent = tb;
            return true;
        }

        public FrameworkElement Content
        {
            get
            {
                return m_eltContent;
            }
        }

        public Visibility ContentVisibility
        {
            get
            {
                if (m_eltContent == null)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Items are shown by default until the user opts out.
        /// </summary>
        private bool m_bShowAgain = true;
        public bool ShowAgain
        {
            get
            {
                return m_bShowAgain;
            }
            set
            {
                m_bShowAgain = value;
            }
        }

        /// <summary>
        /// Inverse view of the same flag, for a control that binds to a "don't show again" state;
        /// setting either property updates both.
        /// </summary>
        public bool DontShowAgain
        {
            get
            {
                return !m_bShowAgain;
            }
            set
            {
                m_bShowAgain = !value;
            }
        }

        /// <summary>
        /// Text mode: Content stays null until BuildTextBlock or InvalidateRTF makes an element.
        /// </summary>
        public FirstStepItem(string i_strContent)
        {
            m_eltContent = null;
            m_strContent = i_strContent;
        }

        public FirstStepItem(FrameworkElement i_eltContent)
        {
            m_eltContent = i_eltContent;
            m_strContent = null;
        }
    }
}
