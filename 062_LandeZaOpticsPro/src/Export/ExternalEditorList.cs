/*
 * Keeps an observable list of ExternalEditor entries and saves it as XML to the path that the
 * IApplicationPaths module supplies through the service locator. Save overwrites that file and
 * then raises EditorsChanged. If an IOException occurs, the save is dropped without a message and
 * no event fires.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Export
{
    using Services = PelveNex.Extensibility.Services;
    public class ExternalEditorList : ObservableCollection<ExternalEditor>
    {
        /// <summary>
        /// Triggered when external editors have been saved
        /// </summary>
        public event Action EditorsChanged;

        /// <summary>
        /// Save current editors configuration
        /// </summary>
        public void Save()
        {
            XmlSerializer xs = new XmlSerializer(typeof(ExternalEditorList));
            try
            {
                IApplicationPaths settings = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();
                using (FileStream fStream = new FileStream(settings.ExternalEditorsPath, FileMode.Create))
                {
                    xs.Serialize(fStream, this);
                }

                // The event fires only after the file stream is written and closed.
                RaiseEditorsChanged();
            }
            catch (IOException)
            {
            }
        }

        private void RaiseEditorsChanged()
        {
            var handler = EditorsChanged;
            if (handler != null)
                handler();
        }
    }
}
