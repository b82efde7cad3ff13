/*
 * Builds the view model behind a message box. It stores the message and title, turns the image
 * choice into a bitmap icon, and expands the button set into one button view model per result.
 * Three static tables drive this: the results each button set offers and in what order, the
 * default caption for each result, and the icon path for each image. Each button receives this
 * instance as its parent, which it then uses as the messenger token when pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelveNex.ViewModel;
using PelveNex.UI;

namespace Solvanex.Mvvm.DialogBox
{
    public class LandeZaMessageBoxViewModel : ViewModelBase
    {
        // Private static members *********************************************
        private static readonly Dictionary<LandeZaMessageBoxButton, IEnumerable<LandeZaMessageBoxResult>> ButtonsMapping =
            new Dictionary<LandeZaMessageBoxButton, IEnumerable<LandeZaMessageBoxResult>>
            {
                {LandeZaMessageBoxButton.AbortRetryIgnore, new[] {LandeZaMessageBoxResult.Abort, LandeZaMessageBoxResult.Retry, LandeZaMessageBoxResult.Ignore}},
                {LandeZaMessageBoxButton.Ok, new[] {LandeZaMessageBoxResult.Ok}},
                {LandeZaMessageBoxButton.OkCancel, new[] {LandeZaMessageBoxResult.Ok, LandeZaMessageBoxResult.Cancel}},
                {LandeZaMessageBoxButton.RetryCancel, new[] {LandeZaMessageBoxResult.Retry, LandeZaMessageBoxResult.Cancel}},
                {LandeZaMessageBoxButton.YesNo, new[] {LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.No}},
                {LandeZaMessageBoxButton.YesNoCancel, new[] {LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.No, LandeZaMessageBoxResult.Cancel}},
            };

        /// <summary>
        /// These are the fallback captions; GetContent uses them only when the caller supplies no
        /// override for a result.
        /// </summary>
        private static readonly Dictionary<LandeZaMessageBoxResult, string> ButtonsContentMapping =
            new Dictionary<LandeZaMessageBoxResult, string>
            {
                {LandeZaMessageBoxResult.Abort, Resources.MessageBoxAbort},
                {LandeZaMessageBoxResult.Cancel, Resources.MessageBoxCancel},
                {LandeZaMessageBoxResult.Ignore, Resources.MessageBoxIgnore},
                {LandeZaMessageBoxResult.Ok, Resources.MessageBoxOk},
                {LandeZaMessageBoxResult.Retry, Resources.MessageBoxRetry},
                {LandeZaMessageBoxResult.Yes, Resources.MessageBoxYes},
                {LandeZaMessageBoxResult.No, Resources.MessageBoxNo},
            };

        /// <summary>
        /// LandeZaMessageBoxImage.None has no entry here, because the constructor skips the lookup
        /// for it.
        /// </summary>
        private static readonly Dictionary<LandeZaMessageBoxImage, Uri> IconsMapping =
            new Dictionary<LandeZaMessageBoxImage, Uri>
            {
                {LandeZaMessageBoxImage.Warning, new Uri(@"../Resources/Warning_48x48.png", UriKind.Relative)},
                {LandeZaMessageBoxImage.Question, new Uri(@"../Resources/Question_48x48.png", UriKind.Relative)},
                {LandeZaMessageBoxImage.Error, new Uri(@"../Resources/Error_48x48.png", UriKind.Relative)},
                {LandeZaMessageBoxImage.Information, new Uri(@"../Resources/Information_48x48.png", UriKind.Relative)},
            };

        // CTORs **************************************************************
        public LandeZaMessageBoxViewModel(string message, string title, LandeZaMessageBoxButton button,
            LandeZaMessageBoxImage image, LandeZaMessageBoxResult defaultButton,
            LandeZaMessageBoxResult cancelButton, IDictionary<LandeZaMessageBoxResult, string> overriddenButtonCaptions)
        {
            Message = message;
            Title = title;
            // With None, Icon stays null. Any other image value missing from IconsMapping makes
            // the indexer throw KeyNotFoundException.
            if (image != LandeZaMessageBoxImage.None)
                Icon = new BitmapImage(IconsMapping[image]);

            // The buttons are built last and receive this instance, which is their messenger
            // token.
            Buttons = CreateButtons(button, defaultButton, cancelButton, overriddenButtonCaptions);
        }

        // Public methods *****************************************************
        public string Message { get; private set; }
        public string Title { get; private set; }
        public ImageSource Icon { get; private set; }
        public List<LandeZaMessageBoxButtonViewModel> Buttons { get; private set; }

        public override void Cleanup()
        {
            // Each button is cleaned up before the base cleanup runs.
            Buttons.ForEach(x => x.Cleanup());
            base.Cleanup();
        }

        #region Private methods
        private List<LandeZaMessageBoxButtonViewModel> CreateButtons(LandeZaMessageBoxButton button,
            LandeZaMessageBoxResult defaultButton, LandeZaMessageBoxResult cancelButton, IDictionary<LandeZaMessageBoxResult, string> overriddenButtonCaptions)
        {
            // The array order in ButtonsMapping becomes the order of the Buttons list; for
            // example, YesNoCancel yields Yes, No, Cancel. A button set without an entry makes the
            // indexer throw KeyNotFoundException.
            return ButtonsMapping[button]
                .Select(x =>
                    new LandeZaMessageBoxButtonViewModel(this, GetContent(x, overriddenButtonCaptions), x, x == defaultButton, cancelButton))
                .ToList();
        }

        private string GetContent(LandeZaMessageBoxResult item, IDictionary<LandeZaMessageBoxResult, string> overriddenButtonCaptions)
        {
            string content;
            // An override takes precedence over the resource caption, and a null dictionary falls
            // back to the resource captions for every result. For example, with YesNo and
            // overrides {Yes: "Save"}, the captions are "Save" and the MessageBoxNo resource text.
            if (overriddenButtonCaptions == null || !overriddenButtonCaptions.TryGetValue(item, out content))
                content = ButtonsContentMapping[item];
            return content;
        }
        #endregion
    }
}
