namespace PelveNex.Logger.Aspects
{
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Builds, once per method, the text that <see cref="LogFullTraceAttribute"/> logs on entry and exit.
    /// </summary>
    internal static class LogTraceFormatter
    {
        internal static MethodFormatStrings GetMethodFormatStrings(MethodBase method)
        {
            return new MethodFormatStrings(method.DeclaringType + "." + method.Name);
        }
    }

    /// <summary>
    /// The method's name, formatted with the argument values of one call.
    /// </summary>
    internal sealed class MethodFormatStrings
    {
        private readonly string methodName;

        internal MethodFormatStrings(string methodName)
        {
            this.methodName = methodName;
        }

        internal string Format(object instance, MethodBase method, object[] arguments)
        {
            return $"{this.methodName}({string.Join(", ", (arguments ?? new object[0]).Select(a => a ?? "null"))})";
        }
    }
}
