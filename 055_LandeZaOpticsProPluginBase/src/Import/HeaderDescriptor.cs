/*
 * Pairs a header's display name with an optional command descriptor. The one-argument constructor
 * leaves CommandDescriptor null. The two-argument constructor chains to it for the name and then
 * sets the command.
 */
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    public class HeaderDescriptor : IHeaderDescriptor
    {
        public HeaderDescriptor([Required] string displayName, [NotNull] IHeaderCommandDescriptor headerCommandDescriptor)
            : this(displayName)
        {
            CommandDescriptor = headerCommandDescriptor;
        }

        public HeaderDescriptor([Required] string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName
        {
            get;
            private set;
        }

        public IHeaderCommandDescriptor CommandDescriptor
        {
            get;
            private set;
        }
    }
}
