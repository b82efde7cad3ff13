/*
 * Holds the running loading jobs for a list and starts new ones through Submit.
 */
using System;
using System.Collections.Generic;
using PelveNex.DataBinding.Base;

namespace PelveNex.DataBinding.AsyncBindings
{
    public interface IAsyncBindingThreading : IDisposable
    {
        IList<BindingLoadingJob> Jobs { get; }

        void Submit(BindingLoadingJob job);
    }
}
