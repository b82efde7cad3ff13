/*
 * Report module contract: CrashZipMaker calls Process on each located module and packs each
 * returned IZippable.
 */
namespace Solvanex.CrashHandler.Interfaces
{
    using Solvanex.CrashHandler.Report;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PostSharp.Extensibility;

    [ExportModuleType]
    [HasInheritedAttribute]
    public interface ICrashReportSource : ISharedModule
    {
        IZippable Process(CrashInfo info);
    }
}
