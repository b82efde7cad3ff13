using System.Collections.Generic;

namespace PelveNex.IO
{
    /// <summary>
    /// Supplies the file operations an operation group runs.
    /// </summary>
    public interface IOperationProvider
    {
        IEnumerable<Operation> GetOperations();
    }
}
