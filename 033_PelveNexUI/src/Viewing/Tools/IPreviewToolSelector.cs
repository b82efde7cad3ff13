namespace PelveNex.UI.Viewing.Tools
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// A tool selector (the toggle of a preview tool in the tools bar) that a correction part
    /// exports, so the host finds every part's selectors through this contract (the service
    /// locator's GetModules, hence a module).
    /// </summary>
    [ExportModuleType]
    public interface IPreviewToolSelector : IModuleBase
    {
    }
}
