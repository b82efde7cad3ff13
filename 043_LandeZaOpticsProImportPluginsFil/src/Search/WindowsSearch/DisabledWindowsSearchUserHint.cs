using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.Search.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using PostSharp.Patterns.Contracts;

using ReducedResources = LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties.Resources;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
    /// <summary>
    /// Represents a Windows Search hint to present to the user when the Windows Search Service is disabled.
    /// </summary>
    internal class DisabledWindowsSearchUserHint : ISearchUserHint
    {
        #region Fields

        /// <summary>
        /// Held so that tests can supply their own process helper; the default constructor uses the
        /// shared instance.
        /// </summary>
        private readonly IProcessHelper processHelper;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DisabledWindowsSearchUserHint" /> class.
        /// </summary>
        public DisabledWindowsSearchUserHint()
            : this(ProcessHelper.Instance)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisabledWindowsSearchUserHint" /> class.
        /// </summary>
        /// <param name="processHelper">An instance of the <see cref="IProcessHelper" /> interface.</param>
        public DisabledWindowsSearchUserHint([NotNull] IProcessHelper processHelper)
        {
            this.processHelper = processHelper;
        }

        #endregion

        #region ISearchUserHint Members

        /// <summary>
        /// Gets a value indicating whether to auto hide the user hint.
        /// </summary>
        public bool AutoHide
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the user hint can be hidden.
        /// </summary>
        public bool CanBeHidden
        {
            // Hide below does nothing, which matches this hint never being hideable by the user.
            get { return false; }
        }

        /// <summary>
        /// Gets a localized string representing the command message to execute when the user clicks on the hint.
        /// </summary>
        public string CommandMessage
        {
            get { return ReducedResources.EnableWindowsSearchCommandMessage; }
        }

        /// <summary>
        /// Gets a localized string representing the user hint message.
        /// </summary>
        public string Message
        {
            get { return ReducedResources.WindowsSearchDisabledMessage; }
        }

        /// <summary>
        /// Gets the Windows Search user hint order.
        /// </summary>
        public int Order
        {
            // Fixed rank used to place this hint among the other user hints.
            get { return 10; }
        }

        /// <summary>
        /// Hides the user hint.
        /// </summary>
        public void Hide()
        { }

        /// <summary>
        /// Enable Windows Search service command.
        /// </summary>
        public bool Execute()
        {
            int exitCode;

            // int.MaxValue makes the wait effectively unbounded, so this call blocks until the
            // command exits. The outcome is decided by the exit code alone; the call's own return
            // value is not checked.
            processHelper.TryStartAndWaitCompletion(ReducedResources.EnableWindowsSearchServiceCommand,
                ReducedResources.EnableWindowsSearchServiceArguments, int.MaxValue, true, out exitCode);

            // Any non-zero exit code counts as failure: an error dialog is sent through the
            // default messenger, and false tells the caller the service was not enabled.
            if (exitCode != 0)
            {
                Messenger.Default.Send(new LandeZaDialogMessage(
                    ReducedResources.WindowsSearchCannotBeEnabledMessage,
                    LandeZaMessageBoxButton.Ok,
                    LandeZaMessageBoxImage.Error));

                return false;
            }

            return true;
        }

        #endregion
    }
}
