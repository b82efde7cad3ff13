/*
 * Declares a delegate type that takes the default thread value as a uint and returns a uint.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Initialization
{
    public delegate uint ThreadPoolStartingHandler(uint defaultNbThreads);
}
