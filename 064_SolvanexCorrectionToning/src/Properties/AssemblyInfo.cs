using System.Runtime.CompilerServices;

// The palette's correction, features, view model and plug-in are internal; the tests reach them.
[assembly: InternalsVisibleTo("Solvanex.Correction.Toning.Tests")]
