namespace PelveNex.Extensibility.Interfaces
{
    using System.Windows.Input;

    /// <summary>
    /// A command module that every caller shares.
    /// </summary>
    public interface ISharedCommand : ICommand, ISharedModule
    {
    }
}
