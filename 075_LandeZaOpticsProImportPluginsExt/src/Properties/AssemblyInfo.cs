using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ExternalSelectionsImportPlugin.Tests")]
