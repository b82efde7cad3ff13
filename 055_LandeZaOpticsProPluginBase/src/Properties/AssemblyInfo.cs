using System.Runtime.CompilerServices;

// 069's settings upgrader sets the last import plug-in (Properties.Settings, internal) to the file
// system plug-in.
[assembly: InternalsVisibleTo("LandeZa.OpticsPro.DopCompatibility.V9")]
