/*
 * Keeps the session's list of imported ICC profiles, loaded once from a settings string holding
 * XML and written back there whenever a new profile is added. BrowseICCProfile drives the import:
 * a file dialog that accepts only RGB profiles, then the info dialog for the reference space, then
 * a duplicate check before storing. Any cancel returns EmptyProfile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using PelveNex.CorrectionEngine.Images;

namespace Solvanex.Correction.ColorRendering.ICCProfile
{
    internal static class ICCProfiles
    {
        static ICCProfiles()
        {
            // With nothing stored yet, the list starts empty rather than being parsed.
            if (string.IsNullOrEmpty(Properties.Settings.Default.AvailableICCProfiles))
            {
                ICCProfileList = new ObservableCollection<ICCProfile>();
                return;
            }

            var serializer = new DataContractSerializer(typeof(List<ICCProfile>));
            try
            {
                var reader = new XmlTextReader(new StringReader(Properties.Settings.Default.AvailableICCProfiles));
                // Disables external resource resolution while reading the stored XML.
                reader.XmlResolver = null;
                ICCProfileList = new ObservableCollection<ICCProfile>((List<ICCProfile>)serializer.ReadObject(reader));
            }
            catch
            {
                // Unreadable or malformed stored data is dropped silently and the list starts
                // empty.
                ICCProfileList = new ObservableCollection<ICCProfile>();
            }
        }

        public static ObservableCollection<ICCProfile> AvailableICCProfiles
        {
            get { return ICCProfileList; }
        }

        public static ICCProfile BrowseICCProfile()
        {
            var iccProfilePath = BrowseICCProfilePath();
            if (iccProfilePath is null)
            {
                return ICCProfile.EmptyProfile;
            }

            var infoDlg = new ICCProfileInfoDialog { Title = Path.GetFileName(iccProfilePath) };
            var result = infoDlg.ShowDialog();
            // ShowDialog returns null, false or true; only an explicit true continues.
            if (!(result.HasValue && result.Value))
            {
                return ICCProfile.EmptyProfile;
            }
            var newIccProfile = new ICCProfile
            {
                Path = iccProfilePath,
                Reference = infoDlg.IccProfile,
            };
            // Contains uses struct equality on Path and Reference. The same file picked with a
            // different reference is therefore a separate entry, while an exact repeat is returned
            // without touching the settings.
            if (ICCProfileList.Contains(newIccProfile))
            {
                return newIccProfile;
            }

            ICCProfileList.Add(newIccProfile);

            // The whole list is rewritten to the settings on each addition, so the stored XML
            // always mirrors the collection.
            var serializable = new DataContractSerializer(typeof(List<ICCProfile>));
            MemoryStream stream = new MemoryStream();
            serializable.WriteObject(stream, ICCProfileList);
            stream.Position = 0;
            Properties.Settings.Default.AvailableICCProfiles = new StreamReader(stream).ReadToEnd();
            Properties.Settings.Default.Save();
            stream.Dispose();
            return newIccProfile;
        }

        static string BrowseICCProfilePath()
        {
            var openFileDlg = new OpenFileDialog();
            openFileDlg.FileOk += IsRGB_ICCProfile;
            openFileDlg.CheckFileExists = true;
            openFileDlg.CheckPathExists = true;
            openFileDlg.DereferenceLinks = true;
            openFileDlg.Multiselect = false;
            openFileDlg.Filter = Properties.Resources.ColorProfilesFilter;
            openFileDlg.FileName = Properties.Resources.ColorProfilesName;
            var initialDirectory = Properties.Settings.Default.ColorRendering_ICCProfile_LastDir;
            // A missing or deleted last directory falls back to the system folder.
            if (string.IsNullOrEmpty(initialDirectory) || !Directory.Exists(initialDirectory))
            {
                initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);
            }

            openFileDlg.RestoreDirectory = true;
            openFileDlg.InitialDirectory = initialDirectory;
            if (openFileDlg.ShowDialog() == DialogResult.OK)
            {
                // Remembers the folder of the accepted file for the next browse.
                Properties.Settings.Default.ColorRendering_ICCProfile_LastDir = Path.GetDirectoryName(openFileDlg.FileName);
                Properties.Settings.Default.Save();
                return openFileDlg.FileName;
            }

            return null;
        }

        static void IsRGB_ICCProfile(object sender, CancelEventArgs e)
        {
            OpenFileDialog dlg = sender as OpenFileDialog;
            if (dlg is null)
            {
                return;
            }

            if (!IsRGB_ICCProfile(dlg.FileName, false))
            {
                // Cancelling FileOk keeps the file dialog open, so a non-RGB file can never be
                // returned.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The silent flag suppresses the message box but still reports the result. The ColorSpace
        /// is disposed once the check is done.
        /// </summary>
        static bool IsRGB_ICCProfile(string iccProfilePath, bool silent)
        {
            using (ColorSpace space = new ColorSpace(iccProfilePath))
            {
                bool isRGB = space.IsRGB;
                if (!isRGB && !silent)
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.ICCProfileSelectError_NotRGB);
                }
                return isRGB;
            }
        }

        /// <summary>
        /// Assigned only in the static constructor. Consumers see the same collection instance and
        /// are notified of additions through it.
        /// </summary>
        static readonly ObservableCollection<ICCProfile> ICCProfileList;
    }
}
