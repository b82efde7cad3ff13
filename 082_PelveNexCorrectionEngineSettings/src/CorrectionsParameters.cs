/*
 * Holds a list of correction parameters and forwards every ValueChanged raised by a parameter
 * added through Add to its own ValueChanged event, keeping the parameter as sender. Lookups by
 * correction type and property name are served from a two-level cache filled on first request by a
 * linear search of the list. GetCorrection<TCorrection> snapshots the matching parameters into a
 * dynamic object whose members read and write those settings. Bulk helpers remove values or fill
 * missing defaults for one correction type. Dispose detaches the forwarding handlers but leaves
 * the list in place.
 */
namespace PelveNex.CorrectionEngine.Settings
{
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.DataBinding.Base;
    using PelveNex.DataBinding.Extensions;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Dynamic;
    using System.Linq;
    using System.Linq.Expressions;

    [DebuggerDisplay("CorrectionsParameters (Count= {correctionParameters.Count} )")]
    internal class CorrectionsParameters : ICorrectionsParameters, IDisposable
    {
        #region Fields

        /// <summary>
        /// Keyed first by correction type, then by property name; a null entry records a name that
        /// had no match.
        /// </summary>
        private readonly SafeDictionary<Type, SafeDictionary<string, ICorrectionParameter>> correctionParametersCache = new SafeDictionary<Type, SafeDictionary<string, ICorrectionParameter>>();
        private readonly IDictionary<string, object> correctionSettings;

        private readonly List<ICorrectionParameter> correctionParameters = new List<ICorrectionParameter>();

        #endregion

        public CorrectionsParameters(IDictionary<string, object> correctionSettings)
        {
            this.correctionSettings = correctionSettings;
        }

        public event ValueChangedHandler ValueChanged;

        public IDictionary<string, object> CorrectionSettings => this.correctionSettings;

        /// <summary>
        /// Only unsubscribes: the parameters stay in the list and still work, but their changes are
        /// no longer forwarded.
        /// </summary>
        public void Dispose()
        {
            foreach (var p in this.correctionParameters)
            {
                p.ValueChanged -= this.OnValueChanged;
            }
        }

        public IEnumerable<ICorrectionParameter> GetCorrection()
        {
            return this.correctionParameters;
        }

        public dynamic GetCorrection<TCorrection>()
            where TCorrection: IBaseCorrection
        {
            // Matching parameters are copied now, so ones added later are not visible through the
            // returned object; reading a member named X calls GetValue on the parameter whose
            // PropertyName is X.
            return new CorrectionParameters<TCorrection>(this.correctionParameters.Where(p => p.CorrectionType == typeof(TCorrection)));
        }

        public ICorrectionParameter GetCorrectionParameter<TCorrection>(Expression<Func<TCorrection, object>> expression)
            where TCorrection: IBaseCorrection
        {
            var propertyName = expression.GetPropertyNameFromExpression();
            return this.GetCorrectionParameter(typeof(TCorrection), propertyName);
        }

        public ICorrectionParameter GetCorrectionParameter<TCorrection>(string propertyName)
            where TCorrection: IBaseCorrection
        {
            return this.GetCorrectionParameter(typeof(TCorrection), propertyName);
        }

        public IEnumerable<ICorrectionParameter> GetCorrectionParameters<TCorrection>()
            where TCorrection: IBaseCorrection
        {
            return this.GetCorrection().Where(t => t.CorrectionType == typeof(TCorrection));
        }

        /// <summary>
        /// Has no IBaseCorrection constraint, unlike the other generic members; returns null when
        /// no parameter of that type is flagged as the activation.
        /// </summary>
        public ICorrectionParameter GetCorrectionActivation<TCorrection>()
        {
            return this.GetCorrection().FirstOrDefault(t => t.CorrectionType == typeof(TCorrection) && t.IsCorrectionActivation);
        }

        public void RemoveParameters<TCorrection>()
            where TCorrection : IBaseCorrection
        {
            // Each RemoveValue raises its own notification; a read-only CorrectionParameter throws
            // and stops the loop, leaving later parameters untouched.
            foreach (var parameter in this.GetCorrectionParameters<TCorrection>())
            {
                parameter.RemoveValue();
            }
        }

        public void SetDefaultValuesIfMissing<TCorrection>()
            where TCorrection : IBaseCorrection
        {
            foreach (var parameter in this.GetCorrectionParameters<TCorrection>())
            {
                // Parameters that already hold a key, even with a null value, are left as they
                // are.
                if (!parameter.HasValue && parameter.HasDefaultValue)
                {
                    parameter.SetValue(parameter.GetDefaultValue());
                }
            }
        }

        internal void Add(ICorrectionParameter correctionParameter)
        {
            this.correctionParameters.Add(correctionParameter);
            // Removed again in Dispose; adding the same parameter twice would forward each of its
            // changes twice.
            correctionParameter.ValueChanged += this.OnValueChanged;
        }

        private ICorrectionParameter GetCorrectionParameter(Type correctionType, string propertyName)
        {
            // The outer lock spans the cache check, the search and the insert; the write lock is
            // taken inside it only for the insert.
            using (this.correctionParametersCache.SyncLock.ReadUpgradableLock())
            {
                SafeDictionary<string, ICorrectionParameter> cacheForCorrection;
                ICorrectionParameter cachedParameter;
                if (this.correctionParametersCache.TryGetValue(correctionType, out cacheForCorrection))
                {
                    if (cacheForCorrection.TryGetValue(propertyName, out cachedParameter))
                    {
                        return cachedParameter;
                    }
                }

                // Get parameter if not in cache
                cachedParameter = this.GetCorrection().SingleOrDefault(t => t.CorrectionType == correctionType && t.PropertyName == propertyName);

                using (this.correctionParametersCache.SyncLock.WriteLock())
                {
                    if (!this.correctionParametersCache.TryGetValue(correctionType, out cacheForCorrection))
                    {
                        cacheForCorrection = new SafeDictionary<string, ICorrectionParameter>();
                        this.correctionParametersCache.Add(correctionType, cacheForCorrection);
                    }

                    // Checked again under the write lock so an entry already stored for the name
                    // is kept rather than added a second time.
                    if (!cacheForCorrection.ContainsKey(propertyName))
                    {
                        cacheForCorrection.Add(propertyName, cachedParameter);
                    }
                }


                return cachedParameter;
            }
        }

        private void OnValueChanged(ICorrectionParameter sender, ValueChangedEventArgs e)
        {
            var handler = this.ValueChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        [DebuggerDisplay("CorrectionsParameters of type {typeof(TCorrection).Name} (Count= {correctionParameters.Count} )")]
        private class CorrectionParameters<TCorrection> : DynamicObject
            where TCorrection: IBaseCorrection
        {
            private readonly List<ICorrectionParameter> correctionParameters = new List<ICorrectionParameter>();

            public CorrectionParameters(IEnumerable<ICorrectionParameter> correctionParameters)
            {
                this.correctionParameters.AddRange(correctionParameters);
            }

            public override IEnumerable<string> GetDynamicMemberNames()
            {
                foreach (var p in this.correctionParameters)
                {
                    yield return p.PropertyName;
                }
            }

            /// <summary>
            /// Always reports success; an unknown name throws an ordinary Exception from
            /// GetCorrectionParameter instead of the binder's member-missing error.
            /// </summary>
            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                var parameter = this.GetCorrectionParameter(binder.Name);
                result = parameter.GetValue();
                return true;
            }

            public override bool TrySetMember(SetMemberBinder binder, object value)
            {
                var parameter = this.GetCorrectionParameter(binder.Name);
                // SetValue's result is discarded, so a rejected or unchanged value is ignored
                // silently, while type mismatches and read-only parameters still throw.
                parameter.SetValue(value);
                return true;
            }

            private ICorrectionParameter GetCorrectionParameter(string propertyName)
            {
                // If several parameters share a name, the first in list order is used.
                var correctionParameter = this.correctionParameters.FirstOrDefault(p => p.PropertyName == propertyName);
                if (correctionParameter == null)
                {
                    throw new Exception($"Unable to find property '{propertyName}' on correction '{typeof(TCorrection).Name}'");
                }

                return correctionParameter;
            }
        }
    }
}
