using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LandeZa.OpticsPro.ImportPlugins.DopProjects.Tests")]
