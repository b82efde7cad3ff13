using System.Runtime.CompilerServices;

// The features' injection constructors and the settings are internal; the tests reach them.
[assembly: InternalsVisibleTo("DopActivation.Tests")]
