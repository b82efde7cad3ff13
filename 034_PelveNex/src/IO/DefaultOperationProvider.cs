using System.Collections.Generic;

namespace PelveNex.IO
{
    /// <summary>
    /// Operation provider to get base operations of a file.
    /// </summary>
    class DefaultOperationProvider : IOperationProvider
    {
        private readonly IEnumerable<Operation> operations;

        /// <summary>
        /// Creates a new default operation provider.
        /// </summary>
        /// <param name="operation">Base format operation.</param>
        public DefaultOperationProvider(Operation operation) : this(new[] { operation })
        {
        }

        /// <summary>
        /// Creates a new default operation provider.
        /// </summary>
        /// <param name="operations">Base formats operation.</param>
        public DefaultOperationProvider(IEnumerable<Operation> operations)
        {
            // The sequence is kept by reference, not copied, so later changes to the source
            // collection show through GetOperations.
            this.operations = operations;
        }

        /// <summary>
        /// See <see cref="IOperationProvider.GetOperations"/>.
        /// </summary>
        /// <returns>Base formats operation.</returns>
        public IEnumerable<Operation> GetOperations()
        {
            return operations;
        }
    }
}
