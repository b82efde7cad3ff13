using System;

namespace LandeZa.OpticsPro.Proxies
{
    /// <summary>
    /// When, relative to the call, the marked effect applies.
    /// </summary>
    public enum OnLevel
    {
        BeforeInvocation,
        AfterInvocation
    }

    /// <summary>
    /// Marks the return value of a method whose call changes what some of its arguments designate
    /// (e.g. "Argument&lt;folderPath&gt;" for a renamed folder), so that holders of those arguments
    /// refresh them at the given level. A mark only: nothing in the program reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class AfterEffectRefreshArgumentsAttribute : Attribute
    {
        public AfterEffectRefreshArgumentsAttribute(OnLevel level, params string[] arguments)
        {
            this.Level = level;
            this.Arguments = arguments;
        }

        public OnLevel Level { get; private set; }

        public string[] Arguments { get; private set; }
    }
}
