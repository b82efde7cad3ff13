using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.Workspace
{
    /// <summary>
    /// A saved layout of the palettes: the dock sites with the palettes docked in them, and the
    /// floating palettes. Stored as an XML file whose name (without ".xml") is the workspace name.
    /// </summary>
    [XmlRoot("Workspace")]
    public class Workspace : IWorkspace
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Workspace));

        public Workspace()
        {
            DockSites = new List<DockSite>();
            Palettes = new List<Palette>();
        }

        [XmlIgnore]
        public string Name { get; set; }

        [XmlIgnore]
        public string DisplayName
        {
            get { return Name; }
        }

        [XmlAttribute]
        public bool IsSystem { get; set; }

        [XmlIgnore]
        public string StorageFilePath { get; private set; }

        public List<DockSite> DockSites { get; set; }

        public List<Palette> Palettes { get; set; }

        /// <summary>
        /// Writes the workspace to <paramref name="filepath"/>, which becomes its storage path and
        /// gives it its name.
        /// </summary>
        public void Save(string filepath)
        {
            using (FileStream stream = File.Create(filepath))
                Serializer.Serialize(stream, this);
            StorageFilePath = filepath;
            Name = Path.GetFileNameWithoutExtension(filepath);
        }

        /// <summary>
        /// Reads a built-in workspace from a stream; built-in workspaces are system workspaces.
        /// </summary>
        public static Workspace Load(Stream stream, string name)
        {
            var workspace = (Workspace)Serializer.Deserialize(stream);
            workspace.Name = name;
            workspace.IsSystem = true;
            return workspace;
        }

        /// <summary>
        /// Reads a user workspace file; returns null (logged) when the file can't be read.
        /// </summary>
        public static Workspace Load(string file)
        {
            try
            {
                Workspace workspace;
                using (FileStream stream = File.OpenRead(file))
                    workspace = (Workspace)Serializer.Deserialize(stream);
                workspace.Name = Path.GetFileNameWithoutExtension(file);
                workspace.StorageFilePath = file;
                return workspace;
            }
            catch (Exception ex)
            {
                Log.Helper.OpticsPro().Warn(ex, "Could not load workspace {0}", file);
                return null;
            }
        }

        /// <summary>
        /// A dock site of the frame and the palettes docked in it, top to bottom.
        /// </summary>
        public class DockSite
        {
            public DockSite()
            {
                Palettes = new List<Palette>();
            }

            public Dock DockPosition { get; set; }

            public Visibility Visibility { get; set; }

            public List<Palette> Palettes { get; set; }
        }

        /// <summary>
        /// The saved settings of one palette.
        /// </summary>
        public class Palette
        {
            public Palette()
            {
                Rollups = new List<Rollup>();
            }

            public bool Expanded { get; set; }

            public Visibility Visibility { get; set; }

            public bool Floating { get; set; }

            public Point FloatingPosition { get; set; }

            public PaletteType PaletteType { get; set; }

            /// <summary>
            /// Set for correction palettes only; other palettes keep 0, which is no CorrectionType
            /// member and is therefore written as no element (see CorrectionTypeName).
            /// </summary>
            [XmlIgnore]
            public CorrectionType CorrectionType { get; set; }

            [XmlElement("CorrectionType")]
            public string CorrectionTypeName
            {
                get { return CorrectionType == 0 ? null : CorrectionType.ToString(); }
                set { CorrectionType = string.IsNullOrEmpty(value) ? 0 : (CorrectionType)Enum.Parse(typeof(CorrectionType), value); }
            }

            /// <summary>
            /// The title of a custom palette.
            /// </summary>
            public string Name { get; set; }

            [XmlIgnore]
            public string DisplayName
            {
                get { return Name; }
            }

            public List<Rollup> Rollups { get; set; }

            /// <summary>
            /// The saved state of one rollup of the palette.
            /// </summary>
            public class Rollup
            {
                public Guid Id { get; set; }

                public bool Expanded { get; set; }

                public bool ExpandedAdvanced { get; set; }
            }
        }
    }
}
