/*
 * Builds the data a message box window binds to: message, title, an icon picked by image kind, and
 * one button view model per result of the chosen button set. Button labels come from localized
 * resources. Default and cancel flags are fixed at construction. Pressing a button sends its
 * MessageBoxResult on the default Messenger with the parent view model as token, which is how the
 * hosting window learns the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solvanex.Mvvm.Commands;
using Solvanex.Mvvm.Properties;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class MessageBoxViewModel : ViewModelBase
    {
        #region Constructors and Destructors

        public MessageBoxViewModel(string message, string title, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultButton, MessageBoxResult cancelButton)
        {
            Message = message;
            Title = title;

            // None leaves Icon null; the enum's aliases Information, Error, Stop and Warning share
            // values with the four keys of IconsMapping, so every other named value finds an icon.
            if (image != MessageBoxImage.None)
            {
                Icon = new BitmapImage(IconsMapping[image]);
            }

            Buttons = CreateButtons(button, defaultButton, cancelButton);
        }

        #endregion

        #region Public Properties

        public string Message { get; private set; }

        public string Title { get; private set; }

        public ImageSource Icon { get; private set; }

        public List<MessageBoxButtonViewModel> Buttons { get; private set; }

        #endregion

        #region Static Fields

        /// <summary>
        /// Each array's order is the order the buttons appear in, and its first entry becomes the
        /// default when no default is given.
        /// </summary>
        private static readonly Dictionary<MessageBoxButton, IEnumerable<MessageBoxResult>> ButtonsMapping = new Dictionary<MessageBoxButton, IEnumerable<MessageBoxResult>>
        {
            { MessageBoxButton.OK, new[] { MessageBoxResult.OK } },
            { MessageBoxButton.OKCancel, new[] { MessageBoxResult.OK, MessageBoxResult.Cancel } },
            { MessageBoxButton.YesNo, new[] { MessageBoxResult.Yes, MessageBoxResult.No } },
            { MessageBoxButton.YesNoCancel, new[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel } },
        };

        /// <summary>
        /// Filled once when the type is first used, so labels keep the resource text in effect at
        /// that moment.
        /// </summary>
        private static readonly Dictionary<MessageBoxResult, string> ButtonsContentMapping = new Dictionary<MessageBoxResult, string>
        {
            { MessageBoxResult.OK, Resources.Ok },
            { MessageBoxResult.Cancel, Resources.Cancel },
            { MessageBoxResult.Yes, Resources.Yes },
            { MessageBoxResult.No, Resources.No },
        };

        private static readonly Dictionary<MessageBoxImage, Uri> IconsMapping = new Dictionary<MessageBoxImage, Uri>
        {
            { MessageBoxImage.Asterisk, new Uri("pack://application:,,,/UI/Resources/information.png") },
            { MessageBoxImage.Hand, new Uri("pack://application:,,,/UI/Resources/error.png") },
            { MessageBoxImage.Exclamation, new Uri("pack://application:,,,/UI/Resources/exclamation.png") },
            { MessageBoxImage.Question, new Uri("pack://application:,,,/UI/Resources/interrogation.png") },
        };

        #endregion

        #region Public Methods

        public override void Cleanup()
        {
            // Each child button view model is cleaned up before the base cleanup of this one.
            foreach (var button in Buttons)
            {
                button.Cleanup();
            }

            base.Cleanup();
        }

        #endregion

        #region Methods

        private List<MessageBoxButtonViewModel> CreateButtons(MessageBoxButton button, MessageBoxResult defaultButton, MessageBoxResult cancelButton)
        {
            var buttons = new List<MessageBoxButtonViewModel>();

            foreach (MessageBoxResult mappedButton in ButtonsMapping[button])
            {
                // With defaultButton None the first button of the set is default; otherwise only a
                // matching one is. For YesNoCancel: None makes Yes default, No makes No default,
                // and OK makes none default.
                bool isDefault = defaultButton == MessageBoxResult.None
                                    ? ButtonsMapping[button].ElementAt(0) == mappedButton
                                    : (mappedButton == defaultButton);

                // The button sets IsCancel when its result equals cancelButton, so passing None
                // marks no button as cancel.
                buttons.Add(new MessageBoxButtonViewModel(this, ButtonsContentMapping[mappedButton], mappedButton, isDefault, cancelButton));
            }

            return buttons;
        }

        #endregion

        /// <summary>
        /// One button of the box, holding its label, result and flags, and reporting presses
        /// through the Messenger.
        /// </summary>
        public class MessageBoxButtonViewModel : ViewModelBase
        {
            private readonly MessageBoxViewModel parentViewModel;

            public MessageBoxButtonViewModel(MessageBoxViewModel parentViewModel, string content, MessageBoxResult result, bool isDefault, MessageBoxResult cancelButton)
            {
                this.parentViewModel = parentViewModel;

                Content = content;
                Result = result;
                IsDefault = isDefault;
                IsCancel = result == cancelButton;
                ButtonCommand = new RelayCommand(OnButtonPressed);
            }

            public string Content { get; private set; }

            public MessageBoxResult Result { get; private set; }

            public bool IsDefault { get; private set; }

            public bool IsCancel { get; private set; }

            public ICommand ButtonCommand { get; private set; }

            private void OnButtonPressed(object obj)
            {
                // The parent instance is the token, so only a window registered with that same
                // view model receives the result.
                Messenger.Default.Send(Result, parentViewModel);
            }
        }
    }
}
