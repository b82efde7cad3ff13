using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.Commands.NavigationCommands
{
    /// <summary>
    /// Command allowing to select last element in the FilmStrip.
    /// </summary>
    [ExportModuleType("LastItemCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LastItemCommand : NavigationCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LastItemCommand" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="navigationService" /> is <see langword="null" />.
        /// </exception>
        [ImportingConstructor]
        public LastItemCommand(INavigationService navigationService)
            : base(navigationService, NavigationDirection.Last)
        {
        }
    }
}
