using System.Runtime.CompilerServices;

// The tests give PresetFoldersUpdateHandler the install folder through its internal constructor.
[assembly: InternalsVisibleTo("Dop.ApplicationUpdate.Tests")]
