using System.Runtime.CompilerServices;

// The plug-in's factories are internal; the tests build an export through them.
[assembly: InternalsVisibleTo("FileExport.Tests")]
