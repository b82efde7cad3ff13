/*
 * Contract for one correction parameter: its AppKit key, its owning correction type, its property
 * metadata, its current and default values, its validator, and a ValueChanged event. SetValue and
 * RemoveValue report their outcome as a bool and take a notify flag that defaults to true.
 */
using System;
using System.Collections.Generic;

namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    public interface ICorrectionParameter
    {
        string AppKitKey { get; }

        Type CorrectionType { get; }

        bool HasDefaultValue { get; }

        bool HasValue { get; }

        bool IsCorrectionActivation { get; }

        bool IsReadOnly { get; }

        string PropertyName { get; }

        Type PropertyType { get; }

        IEnumerable<Attribute> Attributes { get; }

        object GetDefaultValue();

        object GetValue();

        T GetValue<T>();

        IAppKitValueValidator GetValueValidator();

        bool ResetDefaultValue();

        bool RemoveValue(bool notify = true);

        bool SetValue(object newValue, bool notify = true);

        bool TryGetValue(out object value);

        bool TryGetValue<T>(out T value);

        event ValueChangedHandler ValueChanged;
    }

}
