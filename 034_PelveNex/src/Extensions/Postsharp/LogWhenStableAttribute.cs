using System;

namespace PelveNex.Extensions.Postsharp
{
    /// <summary>
    /// Marks a class for logging by the PostSharp aspect that Option names (for example
    /// "MethodExecutionAspect"). It only marks the class: no aspect is woven in this build.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class LogWhenStableAttribute : Attribute
    {
        public string Option { get; set; }
    }
}
