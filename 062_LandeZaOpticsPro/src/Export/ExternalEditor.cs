using System;
using System.IO;
using System.Xml.Serialization;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Export
{
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// A program the user opens images with ("open with"): the executable's path. The known
    /// editors are one shared list (Editors), read once from the file that ExternalEditorList.Save
    /// writes (IApplicationPaths.ExternalEditorsPath).
    /// </summary>
    public class ExternalEditor
    {
        private static readonly object EditorsLock = new object();
        private static ExternalEditorList editors;

        /// <summary>
        /// Full path of the editor's executable.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Name shown in the menus: the executable's file name without its extension.
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get { return string.IsNullOrEmpty(this.Path) ? string.Empty : System.IO.Path.GetFileNameWithoutExtension(this.Path); }
        }

        /// <summary>
        /// The known editors; an empty list when the file is missing or unreadable.
        /// </summary>
        public static ExternalEditorList Editors
        {
            get
            {
                lock (EditorsLock)
                {
                    if (editors == null)
                    {
                        editors = Load();
                    }

                    return editors;
                }
            }
        }

        private static ExternalEditorList Load()
        {
            try
            {
                IApplicationPaths paths = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();
                if (File.Exists(paths.ExternalEditorsPath))
                {
                    using (FileStream stream = new FileStream(paths.ExternalEditorsPath, FileMode.Open, FileAccess.Read))
                    {
                        return (ExternalEditorList)new XmlSerializer(typeof(ExternalEditorList)).Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Helper.OpticsPro().Warn(ex, "Unable to read the external editors list");
            }

            return new ExternalEditorList();
        }
    }
}
