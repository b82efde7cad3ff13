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
    /// Command allowing to select first element in the FilmStrip.
    /// </summary>
    [ExportModuleType("FirstItemCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FirstItemCommand : NavigationCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirstItemCommand" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="navigationService" /> is <see langword="null" />.
        /// </exception>
        [ImportingConstructor]
        public FirstItemCommand(INavigationService navigationService)
            : base(navigationService, NavigationDirection.First)
        {
        }
    }
}
