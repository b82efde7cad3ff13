using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace PelveNex.LocalizationHelpers
{
    /// <summary>
    /// Toolbox for localization tasks.
    /// </summary>
    public class LocalizationToolbox
    {
        /// <summary>
        /// Gets all localized resources for the specified assembly including neutral culture.
        /// </summary>
        /// <param name="satelliteAssembly">The assembly to be investigated for localized resources.</param>
        /// <returns>Localized resources</returns>
        /// <exception cref="ArgumentNullException">Error raised when parameter is null.</exception>
        public static ResourceManager GetResourcesFromSatelliteAssembly(Assembly satelliteAssembly)
        {
            if(satelliteAssembly == null)
            {
                throw new ArgumentNullException("satelliteAssembly");
            }
            
            ResourceManager resourcesManager = null;
            string[] manifestResources = satelliteAssembly.GetManifestResourceNames();
            string resourceFullManifestPath = null;
            //Look for *.[xML]Resources.resources in manifests resources of the satellite assembly
            foreach(string manifestResource in manifestResources)
            {
                // The first manifest resource whose name contains ResXPrefix is used. When several
                // match, the order of GetManifestResourceNames decides which one wins.
                if (manifestResource.Contains(Properties.Settings.Default.ResXPrefix))
                {
                    resourceFullManifestPath = manifestResource;
                    break;
                }                
            }

            //Create a resource manager on the root resources for the satellite assembly if found
            if(resourceFullManifestPath != null)
            {
                //remove file extension (last part)
                resourceFullManifestPath = resourceFullManifestPath.Substring(0, resourceFullManifestPath.LastIndexOf(Properties.Settings.Default.ResXPrefix) + 
                    Properties.Settings.Default.ResXPrefix.Length) + "." +
                    satelliteAssembly.GetName().CultureInfo.Name;
                resourcesManager = new ResourceManager(resourceFullManifestPath, satelliteAssembly);
            }
            return resourcesManager;
        }

        /// <summary>
        /// Gets resources manager from satellite assembly 
        /// </summary>
        /// <remarks>
        /// resourcesManagerName could be a number or a string depending of the name of resources.
        /// * use resources if filename is number:
        ///      Addin.0.xml.resources or Addin.2.csv.resources
        /// * use Addin.resources if filename is a document:
        ///      Addin.Instruction.xml.resources    
        /// </remarks>
        /// <param name="satelliteAssembly">Satellite assembly.</param>
        /// <param name="resourcesManagerName">Document name to search</param>
        /// <returns>Localized resources</returns>
        /// <exception cref="ArgumentNullException">Error raised when parameter is null.</exception>
        public static ResourceManager GetResourcesFromSatelliteAssembly(Assembly satelliteAssembly, String resourcesManagerName)
        {
            if (satelliteAssembly == null)
            {
                throw new ArgumentNullException("satelliteAssembly");
            }

            ResourceManager resourcesManager = null;
            string[] manifestResources = satelliteAssembly.GetManifestResourceNames();
            string resourceFullManifestPath = null;
            //Look for *.[xML]Resources.resources in manifests resources of the satellite assembly
            foreach (string manifestResource in manifestResources)
            {
                // Matching is done by substring, so a short name such as "0" can also match
                // "Addin.10.xml.resources". A null name throws ArgumentNullException.
                if (manifestResource.Contains(resourcesManagerName))
                {
                    resourceFullManifestPath = manifestResource;
                    break;
                }
            }

            //Create a resource manager on the root resources for the satellite assembly if found
            if (resourceFullManifestPath != null)
            {
                //remove file extension (last part)
                resourceFullManifestPath = resourceFullManifestPath.Substring(0, resourceFullManifestPath.LastIndexOf(".resources"));
                resourcesManager = new ResourceManager(resourceFullManifestPath, satelliteAssembly);
            }
            return resourcesManager;
        }

        /// <summary>
        /// This cache maps an assembly full name to a map from culture name to satellite assembly.
        /// It is shared by all threads; the outer lock guards this dictionary, and each inner
        /// dictionary is guarded by its own lock.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, Assembly>> assemblyCache = new Dictionary<string, Dictionary<string, Assembly>>();
        /// <summary>
        /// Gets the satellites assemblies of the given assembly.
        /// </summary>
        /// <param name="sourceAssembly">Source assembly</param>
        /// <returns>Satellites assemblies.</returns>
        public static Assembly[] GetSatellitesAssemblies(Assembly sourceAssembly)
        {
            return GetSatellitesAssemblies(sourceAssembly, Thread.CurrentThread.CurrentUICulture);
        }
        /// <summary>
        /// Gets the satellites assemblies of the given assembly for the specific culture.
        /// </summary>
        /// <param name="sourceAssembly">Source assembly.</param>
        /// <param name="uiCulture">Culture information.</param>
        /// <returns>The satellite assembly of the culture, followed by the one of its parent culture when the culture is specific.</returns>
        public static Assembly[] GetSatellitesAssemblies(Assembly sourceAssembly, CultureInfo uiCulture) 
        {
            Assembly[] satellitesAssemblies;
            Dictionary<string, Assembly> dictForThisAssembly = null;
            lock (assemblyCache)
            {
                if (!assemblyCache.TryGetValue(sourceAssembly.FullName, out dictForThisAssembly))
                {
                    dictForThisAssembly = new Dictionary<string, Assembly>();
                    assemblyCache[sourceAssembly.FullName] = dictForThisAssembly;
                }
            }

            // Result order: index 0 is the requested culture and index 1 is its parent. A neutral
            // culture yields only index 0. Either slot may be null when no satellite exists.
            if (uiCulture.IsNeutralCulture)
            {
                satellitesAssemblies = new Assembly[1];
            }
            else
            {
                satellitesAssemblies = new Assembly[2];
                lock (dictForThisAssembly)
                {
                    // When an earlier lookup failed, the cache stores null, so a missing satellite
                    // is not searched for again on later calls.
                    if (!dictForThisAssembly.TryGetValue(uiCulture.Parent.Name, out satellitesAssemblies[1]))
                    {
                        try
                        {
                            // GetSatelliteAssembly throws when no satellite exists for the
                            // culture. The exception is swallowed and recorded as null.
                            satellitesAssemblies[1] = sourceAssembly.GetSatelliteAssembly(uiCulture.Parent);
                        }
                        catch
                        {
                            satellitesAssemblies[1] = null;
                        }
                        dictForThisAssembly[uiCulture.Parent.Name] = satellitesAssemblies[1];
                    }
                }
            }

            // For the invariant culture the name is empty, so the entry is keyed by "".
            lock (dictForThisAssembly)
            {
                if (!dictForThisAssembly.TryGetValue(uiCulture.Name, out satellitesAssemblies[0]))
                {
                    try
                    {
                        satellitesAssemblies[0] = sourceAssembly.GetSatelliteAssembly(uiCulture);
                    }
                    catch
                    {
                        satellitesAssemblies[0] = null;
                    }
                    dictForThisAssembly[uiCulture.Name] = satellitesAssemblies[0];
                }
            }

            return satellitesAssemblies;
        }
    }
}
