using LandeZa.OpticsPro.Interfaces.Lists;
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Interface to get data from external source like bridge.
    /// </summary>
    public interface IExternalSelection : IEquatable<IDopList>, IEditableDopList
    {
        /// <summary>
        /// Id used to knwon from where comes this selection in the code
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Path of the application you contact to create this external selection
        /// </summary>
        string ApplicationPath { get; }

        /// <summary>
        /// Name of the Application that create this external selection
        /// </summary>
        string ApplicationName { get; }
    }
}
