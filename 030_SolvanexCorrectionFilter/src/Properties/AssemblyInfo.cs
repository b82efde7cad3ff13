using System.Runtime.CompilerServices;

// The palette's view model, correction, feature and plug-in are internal; the tests reach them.
[assembly: InternalsVisibleTo("Solvanex.Correction.Filter.Tests")]
