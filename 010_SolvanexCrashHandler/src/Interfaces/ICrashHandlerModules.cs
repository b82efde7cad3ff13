using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Solvanex.CrashHandler.Interfaces
{
    /// <summary>
    /// Represents a CrashReport (content in ZIP)
    /// </summary>
    public interface ICrashReport : IDisposable
    {
        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets the exception pattern.
        /// </summary>
        string ExceptionPattern { get; }

        /// <summary>
        /// Gets the name of the process.
        /// </summary>
        string ProcessName { get; }

        /// <summary>
        /// Gets the platform.
        /// </summary>
        string Platform { get; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        string ProductVersion { get; }

        /// <summary>
        /// Gets the name of the report file.
        /// </summary>
        string ReportFileName { get; }

        /// <summary>
        /// Gets or sets the user comments.
        /// </summary>
        string UserComments { get; set; }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        string ZipComments { get; }

        /// <summary>
        /// Gets the binary report.
        /// </summary>
        /// <returns>
        /// Zip content in an array of byte
        /// </returns>
        byte[] GetBinaryReport();

        /// <summary>
        /// Saves the report.
        /// </summary>
        /// <returns>True if file was saved, otherwise False</returns>
        bool Save();
    }

    /// <summary>
    /// Represents a zippable, files (IFileZippable) or memory content (IMemoryZippable).
    /// </summary>
    public interface IZippable : IDisposable
    {
    }

    /// <summary>
    /// Files oriented object
    /// </summary>
    public interface IFileZippable : IZippable
    {
        /// <summary>
        /// Gets the files to zip.
        /// The dictionnary contains file path and the file tag.
        /// </summary>
        Dictionary<string, string> Files { get; }
    }

    /// <summary>
    /// contents (memory) oriented object
    /// </summary>
    public interface IMemoryZippable : IZippable
    {
        /// <summary>
        /// Gets the contents to zip:
        /// The dictionnary contains : key is the infoname, value is the content
        /// </summary>
        IDictionary<string, string> Contents { get; }
    }

    /// <summary>
    /// Report content. Will be abstracted in a CrashReport or zipped in a file.
    /// </summary>
    [ExportModuleType]
    [HasInheritedExportedModules(typeof(ICrashReportContentFactory), RequiredSharingPolicy.Export)]
    public interface ICrashReportContentFactory : ISharedModule
    {
        /// <summary>
        /// Creates the content of report.
        /// </summary>
        /// <param name="info">Information about the crash and user.</param>
        /// <returns>report content</returns>
        IZippable CreateReport(ICrashInfo info);
    }

    /// <summary>
    /// CrashReport factory
    /// </summary>
    [ExportModuleType]
    [HasInheritedExportedModules(typeof(ICrashReportFactory), RequiredSharingPolicy.Export)]
    public interface ICrashReportFactory : ISharedModule
    {
        /// <summary>
        /// Creates report
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="crashInfo">Crash info.</param>
        /// <returns></returns>
        ICrashReport CreateCrashReport(string fileName, ICrashInfo crashInfo);
    }

    /// <summary>
    /// Crash information for report creation
    /// </summary>
    public interface ICrashInfo
    {
        /// <summary>
        /// Gets the process at its crash time.
        /// </summary>
        Process CrashProcess { get; }

        /// <summary>
        /// Gets or sets the email address in background user validation process.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets the exception raised during the process execution.
        /// </summary>
        Exception RaisedException { get; }

        /// <summary>
        /// Gets or sets the user comment: context, what happened ...
        /// </summary>
        string UserComments { get; set; }
    }

    /// <summary>
    /// ICrashDescription infos
    /// </summary>
    public interface ICrashDescription : IMemoryZippable
    {
        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        string ProductName { get; }
        /// <summary>
        /// Gets the product version.
        /// </summary>
        string ProductVersion { get; }
        /// <summary>
        /// Gets the product variation.
        /// </summary>
        string ProductVariation { get; }
        /// <summary>
        /// Gets the state of the product.
        /// </summary>
        string ProductState { get; }
        /// <summary>
        /// Gets the user id.
        /// </summary>
        string UserId { get; }
        /// <summary>
        ///  crash pattern
        /// </summary>
        string ExceptionPattern { get; }
        /// <summary>
        /// Gets the exception description.
        /// </summary>
        string ExceptionDescription { get; }
        /// <summary>
        /// Gets the zip comments.
        /// </summary>
        string ZipComments { get; }
    }
}
