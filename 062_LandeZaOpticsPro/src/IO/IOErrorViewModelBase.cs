/*
 * Base for the error entries listed in the progress views, holding the message and the file to
 * show.
 */
using System;

using GalaSoft.MvvmLight;
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO
{
    public abstract class IOErrorViewModelBase : PelveNex.ViewModel.ViewModelBase
    {
        protected IOErrorViewModelBase(Operation operation)
            : this(operation,  operation.DestinationFilepath)
        {
        }
        protected IOErrorViewModelBase(Operation operation, string file)
        {
            if (operation == null)
            {
                throw new NullReferenceException("operation");
            }

            // This check runs before any derived constructor body, so derived entries can read
            // operation.Error.Message without their own null check.
            if (operation.Error == null)
            {
                throw new NullReferenceException("no error");
            }

            this.SourceFile = file;
        }

        public string ErrorMessage
        {
            get;
            protected set;
        }

        public string SourceFile
        {
            get;
            protected set;
        }
    }
}
