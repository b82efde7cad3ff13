/*
 * View model for the watermark editor that wraps an IWatermark and exposes its file name, position
 * and browse label for binding. The browse command sends an open-file dialog message with itself
 * as token. The view shows the dialog and calls back OnFileSelected. That method stores the file
 * in the watermark, raises change notices for every derived property and saves the chosen
 * directory for next time.
 */
using System;
using System.IO;
using System.Windows;
using LandeZa.OpticsPro.DopCommon.OutputSettings;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using PostSharp.Patterns.Contracts;
using ICommand = System.Windows.Input.ICommand;

namespace Solvanex.Correction.Watermark.ViewModel
{
    public class WatermarkControlViewModel : ViewModelBase
    {
        public WatermarkControlViewModel([NotNull] IWatermark watermark)
        {
            Watermark = watermark;
            BrowseImageCommand = new Mvvm.Commands.RelayCommand( OnBrowseImageExecute);
        }

        public IWatermark Watermark { get; }

        public ICommand BrowseImageCommand { get; }

        /// <summary>
        /// FileName, BrowseLabel and IsPreviewVisible all derive from this value, so
        /// UpdateProperties raises each of them again.
        /// </summary>
        public bool HasFileName => !string.IsNullOrEmpty(Watermark?.FileName);

        public string FileName => Path.GetFileName(Watermark?.FileName);

        public bool IsPreviewVisible => HasFileName;

        public System.Windows.Point Position
        {
            // With no watermark, the getter falls back to the shared default position and the
            // setter does nothing.
            get { return Watermark?.Position ?? LandeZa.OpticsPro.DopCommon.OutputSettings.Watermark.DefaultPosition; }
            set
            {
                if (Watermark != null)
                {
                    Watermark.Position = value;
                    RaisePropertyChanged(() => Position);
                }
            }
        }

        public string BrowseLabel
        {
            get
            {
                if (!HasFileName)
                    return Properties.Resources.DefaultBrowseLabel;

                return FileName;
            }
        }

        private void OnBrowseImageExecute(object obj)
        {
            var message = new Mvvm.DialogBox.ShowDialogMessage<OpenFileDialog>(this, (ofd, s) => OnFileSelected(s));
            // The dialog starts in the last saved directory, or in the user's Pictures folder when
            // none has been saved.
            message.Instance.InitialDirectory = !string.IsNullOrEmpty(Properties.Settings.Default.LastDirectory) ? Properties.Settings.Default.LastDirectory : Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            message.Instance.Filter = Properties.Resources.BrowseFilter;
            message.Instance.Multiselect = false;
            // The token must equal the view's DataContext, because the view registers for these
            // messages with that token.
            Messenger.Default.Send(message, this);
        }

        private void OnFileSelected(string fileName)
        {
            SetFileName(fileName);
            // An empty name stores an empty directory, which clears the remembered folder.
            var lastDir = fileName != string.Empty ? Path.GetDirectoryName(fileName) : string.Empty;
            Properties.Settings.Default.LastDirectory = lastDir;
            Properties.Settings.Default.Save();
        }

        private void UpdateProperties()
        {
            RaisePropertyChanged(() => FileName);
            RaisePropertyChanged(() => BrowseLabel);
            RaisePropertyChanged(() => HasFileName);
            RaisePropertyChanged(() => IsPreviewVisible);
            RaisePropertyChanged(() => Position);
        }

        private void SetFileName(string fileName)
        {
            if (Watermark != null)
                Watermark.FileName = fileName;

            UpdateProperties();
        }
    }
}
