using System;

namespace PelveNex.UI
{
    /// <summary>
    /// A Generic Progression instance that should be used to display an application progression.
    /// </summary>
    public interface IGenericProgression
    {
        /// <summary>
        /// Arguments are passed as two unsigned counts, so neither can be negative.
        /// </summary>
        event Action<uint, uint> ProgressionChanged;
        event Action<IGenericProgression> ProgressionFinished;
        event Action<IGenericProgression> ProgressionStart;

        bool Cancelable { get; set; }
        string Message { get; set; }
        uint Total { get; }
        uint Current { get;  }
        string Title { get; set; }

        /// <summary>
        /// Sets the count that Increment advances Current towards.
        /// </summary>
        void SetMaximum(uint total);
        void Increment();
        void Increment(uint count);
        /// <summary>
        /// Intended for progressions whose Cancelable flag is set.
        /// </summary>
        void Cancel();
    }
}
