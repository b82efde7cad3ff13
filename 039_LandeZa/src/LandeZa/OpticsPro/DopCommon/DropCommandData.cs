/*
 * Wraps a WPF IDataObject together with a parent application path and a background-thread flag. It
 * converts the object back to dropped file paths or to a DropData. FromFiles builds the data
 * object from a list of paths, so files given by name travel the same way as files dragged onto a
 * window.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCommon
{
    public class DropCommandData : IDropCommandData
    {
        public DropCommandData([NotNull] IDataObject dataObject, string parentApplicationPath = null, bool useBackgroundThread = true)
        {
            this.UseBackgroundThread = useBackgroundThread;
            this.DataObject = dataObject;
            this.ParentApplicationPath = parentApplicationPath;
        }

        public string ParentApplicationPath { get; private set; }
        public bool UseBackgroundThread { get; private set; }
        public IDataObject DataObject { get; private set; }

        public static IDropCommandData FromFiles([NotNull]IEnumerable<string> files, string parentApplicationPath, bool useBackgroundThread = true)
        {
            var addedFiles = new StringCollection();
            addedFiles.AddRange(files.ToArray());
            var dataObject = new DataObject();
            dataObject.SetFileDropList(addedFiles);
            return new DropCommandData(dataObject, parentApplicationPath, useBackgroundThread);
        }

        public IDropData ToDropData()
        {
            // A missing data object gives null, and a data object without the file drop format
            // gives a DropData whose Data is null.
            return this.DataObject != null
                ? new DropData(this.DataObject.GetDataPresent(DataFormats.FileDrop) ? this.DataObject.GetData(DataFormats.FileDrop) : null) 
                : null;
        }

        public IEnumerable<string> ToFiles()
        {
            if (this.DataObject == null)
            {
                return Enumerable.Empty<string>();
            }

            // The 'as' cast yields null when the stored data is not a string array.
            return this.DataObject.GetData(DataFormats.FileDrop) as string[];
        }
    }
}
