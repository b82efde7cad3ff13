/*
 * Keeps settings as two string-keyed dictionaries, Base and Overrides, behind a ContainsKey check
 * and a string indexer.
 */
using System.Collections.Generic;

namespace LandeZa.OpticsPro.Interfaces
{
    public interface IOverridableCorrectionSettings
    {
        Dictionary<string, object> Base { get; }

        Dictionary<string, object> Overrides { get; }

        bool ContainsKey(string key);

        object this[string key] { get; set; }
    }
}
