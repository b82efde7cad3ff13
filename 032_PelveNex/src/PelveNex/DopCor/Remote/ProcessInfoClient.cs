using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using LandeZa.OpticsPro.DopCommon.WCF;
using PelveNex.Logger.Extension;

using PelveNex.DopCor.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace PelveNex.DopCor.Remote
{
    using Helpers = LandeZa.OpticsPro.DopCommon.WCF.Helpers;

    /// <summary>
    /// Object used to follow processings
    /// </summary>
    public class ProcessInfoClient : IProcessInfo
    {
        /// <summary>
        /// Occurs when an error occurs while processing.
        /// </summary>
        public event ErrorEventHandler ErrorAdded;

        /// <summary>
        /// Occurs when a property of this object has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly IProcessInfo processInfo;

        internal ProcessInfoClient(DopCorClient dopCorClient, string relativeUri)
        {
            processInfo = ExceptionsConverter.Convert(() =>
                                                          {
                                                              var processInfoCom = (ICommunicationObject)Helpers.CreateClient<IProcessInfo>(DopCor.BaseAddress, relativeUri);
                                                              try
                                                              {
                                                                  processInfoCom.Open(Helpers.DefaultTimeout);
                                                                  processInfoCom.Faulted += dopCorClient.RaiseCommunicationFailed;
                                                              }
                                                              finally
                                                              {
                                                                  if (processInfoCom.State != CommunicationState.Opened)
                                                                      Close();
                                                              }

                                                              return (IProcessInfo)processInfoCom;
                                                          });
        }

        /// <summary>
        /// Returns true if job is cancelled
        /// </summary>
        public bool IsCancelled { get { return ExceptionsConverter.Convert(() => processInfo.IsCancelled); } }

        /// <summary>
        /// Gets a boolean indicating the presence of errors while processing.
        /// </summary>
        public bool HasErrors { get { return ExceptionsConverter.Convert(() => processInfo.HasErrors); } }

        /// <summary>
        /// Returns a list of exceptions
        /// </summary>
        public IEnumerable<Exception> Errors { get { return ExceptionsConverter.Convert(() => processInfo.Errors); } }

        /// <summary>
        /// Returns a list of saved image
        /// </summary>
        public IDictionary<IFileOutputSettings, string> SavedImages { get { return ExceptionsConverter.Convert(() => processInfo.SavedImages); } }

        /// <summary>
        /// Gets the current processing state.
        /// </summary>
        public string CurrentStep { get { return ExceptionsConverter.Convert(() => processInfo.CurrentStep); } }

        /// <summary>
        /// Gets the current processing percentage.
        /// </summary>
        public UInt32 Progression { get { return ExceptionsConverter.Convert(() => processInfo.Progression); } }

        /// <summary>
        /// Closes the connection to the remote processing.
        /// </summary>
        public void Close()
        {
            ((ICommunicationObject)processInfo).CloseConnection();
        }

        internal void RaiseErrorAdded(Exception e)
        {
            if (ErrorAdded != null)
                ErrorAdded(e);
        }

        internal void RaisePropertyChanaged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
