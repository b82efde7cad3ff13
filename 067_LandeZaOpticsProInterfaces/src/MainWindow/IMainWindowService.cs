using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces;

namespace LandeZa.OpticsPro.Interfaces.MainWindow
{
    /// <summary>
    /// Service to acces to the Interface
    /// </summary>
    public partial interface IMainWindowService
    {
        /// <summary>
        /// Property to get or set the user interface language
        /// </summary>
        /// <value>The language.</value>
        String UILanguage { get; set; }
    }
}
