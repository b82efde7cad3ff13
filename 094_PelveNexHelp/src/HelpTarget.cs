/*
 * Chooses which view ShowHelp opens: the table of contents or the index.
 */
namespace PelveNex.Help
{
    public enum HelpTarget
    {
        TableOfContents,
        Index
    }
}
