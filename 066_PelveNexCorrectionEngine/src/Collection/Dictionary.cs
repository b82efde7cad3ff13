namespace PelveNex.CorrectionEngine.Collection
{
    using System.Collections.Generic;

    /// <summary>
    /// The engine's settings dictionary: correction parameter names to values (nested
    /// dictionaries and arrays allowed), as handed to agents and targets.
    /// </summary>
    public class Dictionary : Dictionary<string, object>
    {
        public Dictionary()
        {
        }

        /// <summary>
        /// Copies the entries of another dictionary (a shallow copy).
        /// </summary>
        public Dictionary(IDictionary<string, object> source)
            : base(source)
        {
        }
    }
}
