namespace Solvanex.Analytics.Service
{
    using System;

    /// <summary>
    /// Marks a class that is part of the analytics implementation itself (the service, a backend
    /// or a provider of this assembly).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class AnalyticsImplementationAttribute : Attribute
    {
    }
}
