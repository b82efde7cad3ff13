using System.Runtime.CompilerServices;

// The palette's view model and correction are internal; the tests reach them.
[assembly: InternalsVisibleTo("Solvanex.Correction.ColorMode.Tests")]
