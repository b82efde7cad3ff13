using System.Runtime.CompilerServices;

// The tests reach the internal updater, downloader and settings.
[assembly: InternalsVisibleTo("Solvanex.CafManagement.Tests")]
