/*
 * Drop data for project creation that adds a default name, and the constructor also passes that
 * same name to the base class as its parent application path. FromFiles lets the base class build
 * the file drop data object, then rewraps its data object and flag in this type.
 */
using System.Collections.Generic;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCommon
{
    public class DropCommandProjectData : DropCommandData, IDropCommandProjectData
    {
        public DropCommandProjectData(string defaultName, IDataObject dataObject, bool useBackgroundThread = true)
            :base(dataObject, defaultName, useBackgroundThread)
        {
            this.DefaultName = defaultName;
        }

        public string DefaultName { get; private set; }

        public static IDropCommandProjectData FromFiles(string defaultName, IEnumerable<string> files, bool useBackgroundThread = true)
        {
            var dropData = DropCommandData.FromFiles(files, defaultName, useBackgroundThread);
            return new DropCommandProjectData(defaultName, dropData.DataObject, dropData.UseBackgroundThread);
        }
    }
}
