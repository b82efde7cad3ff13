using System.Runtime.CompilerServices;

// The task factory, the discovery service and the plug-in installer are internal; the tests of this
// part and of the update program 057 reach them.
[assembly: InternalsVisibleTo("LightroomExport.Tests")]
[assembly: InternalsVisibleTo("Dop.ApplicationUpdate.Tests")]
