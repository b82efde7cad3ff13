/*
 * Exported shared module that adds a crash description to the report by wrapping the given
 * CrashInfo.
 */
namespace Solvanex.CrashHandler.Service
{
    using System.ComponentModel.Composition;
    using Solvanex.CrashHandler.Interfaces;
    using Solvanex.CrashHandler.Report;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PostSharp.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType]    
    [HasInheritedAttribute]
    public class CrashDescriptionModule : ICrashReportSource
    {
        #region ICrashReportSource Members

        public virtual IZippable Process(CrashInfo info)
        {
            // A new CrashDescription is created on every call; Process is virtual so subclasses
            // can replace it.
            return new CrashDescription(info);
        }

        #endregion
    }
}
