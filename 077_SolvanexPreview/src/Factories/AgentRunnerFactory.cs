using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Agent;

using Solvanex.Preview.Interfaces.Factories;

namespace Solvanex.Preview.Factories
{
    /// <summary>
    /// Batch engine creation factory
    /// </summary>
    internal class AgentRunnerFactory : IAgentRunnerFactory
    {
        #region IAgentRunnerFactory overrides

        /// <summary>
        /// Creates a <see cref="IAgentRunner"/>.
        /// </summary>
        /// <returns>The created <see cref="IAgentRunner"/>.</returns>
        public IAgentRunner Create()
        {
            // Each call returns a fresh runner; this factory has no PartCreationPolicy, so it
            // shares nothing between calls.
            return new AgentRunner();
        }

        #endregion
    }
}
