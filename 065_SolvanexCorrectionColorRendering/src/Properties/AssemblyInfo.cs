using System.Runtime.CompilerServices;

// The palette's correction, view model and plug-in are internal, as are the validators' restriction constructors; the tests reach them.
[assembly: InternalsVisibleTo("Solvanex.Correction.ColorRendering.Tests")]
