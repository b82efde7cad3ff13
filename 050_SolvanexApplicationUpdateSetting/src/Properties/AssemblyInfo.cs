using System.Runtime.CompilerServices;

// The tests give SettingsUpdateHandler the folders of the old and new versions through its
// internal constructor.
[assembly: InternalsVisibleTo("Dop.ApplicationUpdate.Tests")]
