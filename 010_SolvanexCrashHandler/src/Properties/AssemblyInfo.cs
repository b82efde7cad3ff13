using System.Runtime.CompilerServices;

// The tests reach the internal crash handling service, crash counter and settings.
[assembly: InternalsVisibleTo("Dop.CrashHandler.Tests")]
