namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    /// <summary>
    /// Exported shared module supplying two Windows Forms cursors: a hand cursor and a pan cursor.
    /// </summary>
    [ExportModuleType]
    public interface ICursors : ISharedModule
    {
        #region Properties

        Cursor HandCursor { get; }

        Cursor PanCursor { get; }

        #endregion Properties
    }
}
