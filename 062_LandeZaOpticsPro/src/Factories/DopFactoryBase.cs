/*
 * Groups builder modules of type T by their Prefix, so that a URI scheme can be mapped to the
 * builders that handle it. The protected constructor queries the service locator once and fills
 * the dictionary. GetBuilder then looks up the URI's scheme in that dictionary, so modules the
 * locator returns after construction are not picked up.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Factories
{
    using Services = PelveNex.Extensibility.Services;
    internal class DopFactoryBase<T> where T : class, IDopBuilder, IModuleBase
    {
        /// <summary>
        /// Keyed by builder Prefix using the default case-sensitive string comparer; several
        /// builders may share one prefix.
        /// </summary>
        private readonly Dictionary<string, ICollection<T>> builders = new Dictionary<string, ICollection<T>>();

        protected DopFactoryBase()
        {
            foreach (T builder in Services.Helper.ServiceLocator().GetModules<T>())
            {
                Log.Helper.DopFactory().Trace(() => $"DopFactoryBase - adding builder : {builder.Prefix}");

                ICollection<T> uriBuilders;
                // For a prefix not seen yet, uriBuilders stays null, which selects the branch that
                // creates a one-item list.
                builders.TryGetValue(builder.Prefix, out uriBuilders);
                if (null != uriBuilders)
                {
                    uriBuilders.Add(builder);
                    builders[builder.Prefix] = uriBuilders;
                }
                else
                {
                    builders.Add(builder.Prefix, new List<T> { builder });
                }
            }
        }

        /// <summary>
        /// Logs an error and returns null for a null URI, a null scheme or a scheme with no
        /// builders, so callers must check for null rather than an empty sequence.
        /// </summary>
        protected IEnumerable<T> GetBuilder(PelveNex.Uri.IDopUri uri)
        {
            if (null == uri)
            {
                Log.Helper.DopFactory().Error(() => "DopFactoryBase.GetBuilder - Uri is null");
                return null;
            }

            var scheme = uri.Scheme;

            if (scheme == null)
            {
                Log.Helper.DopFactory().Error(() => $"DopFactoryBase.GetBuilder - Uri scheme is null : {uri}");
                return null;
            }

            if (false == builders.ContainsKey(scheme))
            {
                Log.Helper.DopFactory().Error(() => $"DopFactoryBase.GetBuilder - Unknow scheme : {uri}");
                return null;
            }

            // Returns the stored collection itself, not a new one.
            return builders[scheme];
        }
    }
}
