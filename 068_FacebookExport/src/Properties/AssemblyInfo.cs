using System.Runtime.CompilerServices;

// The tests reach the internal client factory, session and settings.
[assembly: InternalsVisibleTo("FacebookExport.Tests")]
