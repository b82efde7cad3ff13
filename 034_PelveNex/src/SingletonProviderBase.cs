using System;

namespace PelveNex
{
    /// <summary>
    /// Gives a class one shared instance, built on first use through its parameterless
    /// constructor. Each closed generic type keeps its own instance.
    /// </summary>
    public abstract class SingletonProviderBase<TImplementation>
        where TImplementation : class, new()
    {
        private static readonly Lazy<TImplementation> instance = new Lazy<TImplementation>(() => new TImplementation(), true);

        public static TImplementation Instance
        {
            get { return instance.Value; }
        }
    }

    /// <summary>
    /// Same as <see cref="SingletonProviderBase{TImplementation}"/>, but the instance is handed out
    /// through the interface it serves, so callers depend on the interface only.
    /// </summary>
    public abstract class SingletonProviderBase<TImplementation, TInterface>
        where TImplementation : class, TInterface, new()
    {
        private static readonly Lazy<TInterface> instance = new Lazy<TInterface>(() => new TImplementation(), true);

        public static TInterface Instance
        {
            get { return instance.Value; }
        }
    }
}
