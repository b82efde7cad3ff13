/*
 * Wraps one search user hint for binding: it forwards the hint's text, order and hide flag, and
 * exposes commands to run or dismiss the hint. Running the hint dismisses it only when Execute
 * returns true and the hint is marked AutoHide. Dismissing tells the hint to hide and collapses
 * this model's Visibility.
 */
using System.Windows;
using Solvanex.Search.Interfaces;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.Search.ViewModels
{
    public class SearchUserHintViewModel : ViewModelBase
    {
        private readonly ISearchUserHint userHint;
        /// <summary>
        /// Starts at the enum default, Visibility.Visible, so a new hint shows until it is closed.
        /// </summary>
        private Visibility visibility;

        public SearchUserHintViewModel([NotNull]ISearchUserHint userHint)
        {
            this.userHint = userHint;

            ExecuteUserHintCommand = new RelayCommand(ExecuteUserHint);
            CloseUserHintCommand = new RelayCommand(CloseUserHint);
        }

        public bool CanBeHidden
        {
            get { return userHint.CanBeHidden; }
        }

        public string CommandMessage
        {
            get { return userHint.CommandMessage; }
        }

        public string Message
        {
            get { return userHint.Message; }
        }

        public int Order
        {
            get { return userHint.Order; }
        }

        public Visibility Visibility
        {
            get { return visibility; }
            private set
            {
                if (visibility != value)
                {
                    visibility = value;
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        public RelayCommand ExecuteUserHintCommand { get; private set; }
        public RelayCommand CloseUserHintCommand { get; private set; }

        private void ExecuteUserHint()
        {
            // Execute runs first, so the hint is never hidden without being run. A false result,
            // or AutoHide being false, keeps the hint on screen.
            if (userHint.Execute() && userHint.AutoHide)
            {
                CloseUserHint();
            }
        }

        private void CloseUserHint()
        {
            userHint.Hide();
            Visibility = Visibility.Collapsed;
        }
    }
}
