using System.Runtime.CompilerServices;

// The rename step of a processed export and the arguments provider are internal; the tests reach them.
[assembly: InternalsVisibleTo("LandeZa.OpticsPro.Export.OpenWith.Tests")]
