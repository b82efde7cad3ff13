// Stand-in for LandeZa.Shared (not in the tree, not served by NuGet): the logging aspect
// LogInterfaceMethodCalls as a plain marker; it weaves nothing, so no call is logged.
using System;

namespace LandeZa.Shared.Core.Aspects
{
    /// <summary>
    /// Marks a class whose interface method calls the aspect would log.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class LogInterfaceMethodCallsAttribute : Attribute
    {
    }
}
