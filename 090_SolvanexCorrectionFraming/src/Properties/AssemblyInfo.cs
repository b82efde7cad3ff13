using System.Runtime.CompilerServices;

// The palette's view model, feature, validators and plug-in are internal; the tests reach them.
[assembly: InternalsVisibleTo("Dop.Correction.Framing.Tests")]
