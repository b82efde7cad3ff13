using System.Runtime.CompilerServices;

// The full-screen viewer controller is internal; its tests build it with test doubles.
[assembly: InternalsVisibleTo("Dop.Preview.Viewer.Tests")]
