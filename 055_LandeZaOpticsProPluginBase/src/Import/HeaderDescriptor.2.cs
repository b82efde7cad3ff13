using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    /// <summary>
    /// Describes the items displayed in a header.
    /// </summary>
    public class HeaderDescriptor : IHeaderDescriptor
    {
        /// <summary>
        /// Constructor
        /// Called when we want the existing label. If we need to translate it in Localize, it won't be translated.
        /// </summary>
        /// <param name="label">Label of the column</param>
        public HeaderDescriptor([Required] string label)
        {
            // The label is stored as given, so it is shown without translation.
            this.Label = label;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="label">label associated to the descriptor</param>
        /// <param name="commandDescriptor">Optional command to be attached to the descriptor</param>
        public HeaderDescriptor([Required] string label, [NotNull] IHeaderCommandDescriptor commandDescriptor)
            : this(label)
        {
            // NotNull rejects a null command; use the one-argument constructor for a header
            // without a command.
            this.CommandDescriptor = commandDescriptor;
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Optional command to be executed when header is clicked.
        /// </summary>
        public IHeaderCommandDescriptor CommandDescriptor { get; private set; }
        
        /// <summary>
        /// Optional width to use for the column corresponding to the header.
        /// </summary>
        public double? Width { get; set; }
    }
}
