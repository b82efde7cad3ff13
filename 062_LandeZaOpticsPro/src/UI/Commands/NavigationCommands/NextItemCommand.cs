using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.Commands.NavigationCommands
{
    /// <summary>
    /// Command allowing to select next element in the FilmStrip.
    /// </summary>
    [ExportModuleType("NextItemCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NextItemCommand : NavigationCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NextItemCommand" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="navigationService" /> is <see langword="null" />.
        /// </exception>
        [ImportingConstructor]
        public NextItemCommand(INavigationService navigationService)
            : base(navigationService, NavigationDirection.Next)
        {
        }
    }
}
