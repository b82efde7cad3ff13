namespace LandeZa.OpticsPro.UI
{
    using System;
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using LandeZa.OpticsPro.Interfaces.Helpers;

    /// <summary>
    /// Shows the program's dialogs one at a time: a modal dialog holds the slot until it closes;
    /// the Try forms give up while a dialog is open, the others wait for the slot.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DialogHelper : IDialogHelper
    {
        private readonly SemaphoreSlim dialogSlot = new SemaphoreSlim(1, 1);

        public bool IsDialogOpened
        {
            get { return dialogSlot.CurrentCount == 0; }
        }

        public bool TryShowDialog(Func<Window> dialogFunc)
        {
            if (!dialogSlot.Wait(0))
                return false;
            try
            {
                dialogFunc().ShowDialog();
            }
            finally
            {
                dialogSlot.Release();
            }
            return true;
        }

        public async Task ShowDialog(Func<Window> dialogFunc)
        {
            await dialogSlot.WaitAsync();
            try
            {
                dialogFunc().ShowDialog();
            }
            finally
            {
                dialogSlot.Release();
            }
        }

        public bool TryShow(Func<Window> dialogFunc)
        {
            if (IsDialogOpened)
                return false;
            dialogFunc().Show();
            return true;
        }

        public async Task Show(Func<Window> dialogFunc)
        {
            await dialogSlot.WaitAsync();
            dialogSlot.Release();
            dialogFunc().Show();
        }
    }
}
