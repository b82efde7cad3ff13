using System.Runtime.CompilerServices;

// The tests reach the internal service, backends and settings.
[assembly: InternalsVisibleTo("Dop.Analytics.Tests")]
