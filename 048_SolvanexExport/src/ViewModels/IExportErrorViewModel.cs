/*
 * Read-only contract that pairs an item's name and full path with an error message and its
 * exception.
 */
using System;

namespace Solvanex.Export.ViewModels
{
    public interface IExportErrorViewModel
    {
        string ItemName { get; }

        string ItemFullPath { get; }

        string ErrorMessage { get; }

        Exception InternalException { get; }
    }
}
