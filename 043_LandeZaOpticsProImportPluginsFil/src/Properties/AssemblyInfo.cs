using System.Runtime.CompilerServices;

// 069's settings upgrader builds the tree's desktop and sample images nodes to name the sample
// images' place in the tree.
[assembly: InternalsVisibleTo("LandeZa.OpticsPro.DopCompatibility.V9")]
[assembly: InternalsVisibleTo("FileSystemImportPlugin.Tests")]
