/*
 * Shows one IterationData row. Attach copies the comment, colors it by status, stores the check
 * type in tbDetails.Tag, and shows the details link only for the four detail types. Clicking the
 * link passes that stored type to OnShowDetails, and the bool it returns chooses the link's label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI
{
    public partial class IterationDataCtrl : System.Windows.Controls.Grid
    {
        #region public Delegates

        /// <summary>
        /// The returned bool picks the link text: true gives DetailsHide, false gives DetailsShow.
        /// </summary>
        public delegate bool ShowDetailsHandler(IterationData.CheckType type);

        #endregion public Delegates

        public IterationDataCtrl()
        {
            InitializeComponent();
        }

        #region public methdos

        /// <summary>
        /// data must not be null. Conflict_Detail_valids is not among the types listed here, so its
        /// rows get no details link.
        /// </summary>
        public void Attach(IterationData data)
        {
            tbComment.Text = data.Comment;
            tbComment.Foreground = _Convert(data.Status);
            tbDetails.Tag = data.Type;
            switch (data.Type)
            {
                case IterationData.CheckType.Conflict_Detail_problems:
                case IterationData.CheckType.Conflict_Detail_sameOutputs:
                case IterationData.CheckType.Conflict_Detail_ignored:
                case IterationData.CheckType.LongOutputPathDetails:
                    tbDetails.Visibility = Visibility.Visible;
                    break;
                default:
                    tbDetails.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        #endregion public methdos

        #region public Events

        public event ShowDetailsHandler OnShowDetails;

        #endregion public Events

        /// <summary>
        /// The cast assumes Attach has already put a CheckType in Tag. If no handler is subscribed,
        /// the label stays as it is.
        /// </summary>
        void _OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TextBlock))
                return;

            TextBlock tbSender = (TextBlock)sender;
            IterationData.CheckType type = (IterationData.CheckType)tbSender.Tag;

            if (OnShowDetails != null)
            {
                bool hidden = OnShowDetails(type);
                tbSender.Text = hidden ? LandeZa.OpticsPro.Properties.Resources.DetailsHide : LandeZa.OpticsPro.Properties.Resources.DetailsShow;
            }
        }

        #region public Converters

        /// <summary>
        /// Maps a check type to its label. The four Conflict_Detail types give an empty string, and
        /// types without a resource fall back to the enum name; for example, LongOutputPathDetails
        /// yields "LongOutputPathDetails".
        /// </summary>
        public string _Convert(IterationData.CheckType type)
        {
            switch (type)
            {
                case IterationData.CheckType.OutputSettingsUnicity:
                    return LandeZa.OpticsPro.Properties.Resources.CheckOutputSettings;
                case IterationData.CheckType.Conflicts:
                    return LandeZa.OpticsPro.Properties.Resources.CheckAlreadyExistingFiles;
                case IterationData.CheckType.Conflict_Detail_valids:
                case IterationData.CheckType.Conflict_Detail_problems:
                case IterationData.CheckType.Conflict_Detail_sameOutputs:
                case IterationData.CheckType.Conflict_Detail_ignored:
                    return "";
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// OK is light green, ERROR an opaque light red (ARGB FF,FF,55,55) made as a new brush on
        /// every call, WARNING orange, and WAITING, PROCESSING and NONE white.
        /// </summary>
        public Brush _Convert(IterationData.CheckStatus status)
        {
            switch (status)
            {
                case IterationData.CheckStatus.OK:
                    return Brushes.LightGreen;
                case IterationData.CheckStatus.ERROR:
                    return new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0x55, 0x55));
                case IterationData.CheckStatus.WARNING:
                    return Brushes.Orange;
                default:
                    return Brushes.White;
            }
        }

        #endregion public Converters
    }
}
