/*
 * Disposable set of correction parameters over one settings dictionary, which it exposes as
 * CorrectionSettings. Parameters can be reached all at once, by correction type, or by one
 * property of a type given as an expression or a name. Missing defaults can be filled in, a type's
 * parameters removed, and changes observed through ValueChanged.
 */
using PelveNex.CorrectionEngine.Collection;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace PelveNex.CorrectionEngine.Settings.Interfaces
{
    public interface ICorrectionsParameters : IDisposable
    {

        IDictionary<string, object> CorrectionSettings { get; }

        IEnumerable<ICorrectionParameter> GetCorrection();

        object GetCorrection<TCorrection>() where TCorrection : IBaseCorrection;

        ICorrectionParameter GetCorrectionParameter<TCorrection>(Expression<Func<TCorrection, object>> expression) where TCorrection : IBaseCorrection;

        ICorrectionParameter GetCorrectionParameter<TCorrection>(string propertyName) where TCorrection : IBaseCorrection;

        IEnumerable<ICorrectionParameter> GetCorrectionParameters<TCorrection>() where TCorrection : IBaseCorrection;

        /// <summary>
        /// Unlike the other generic members, TCorrection here carries no IBaseCorrection
        /// constraint.
        /// </summary>
        ICorrectionParameter GetCorrectionActivation<TCorrection>();

        void SetDefaultValuesIfMissing<TCorrection>() where TCorrection : IBaseCorrection;

        void RemoveParameters<TCorrection>() where TCorrection : IBaseCorrection;

        event ValueChangedHandler ValueChanged;
    }

}
