/*
 * Finds plugin assemblies under a directory tree by file-name pattern, loads them when
 * constructed, and later registers the Autofac modules they contain into a container builder.
 * Loading happens eagerly in the constructor, so a missing directory fails there rather than at
 * registration.
 */
using Autofac;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace EVVIVO.FileProcessing.Factory
{
    public class PluginLoadingService
    {
        private const string pluginSearchPattern = "EVVIVO.FileProcessing.Convert.*.dll";
        private const string pluginSearchMetadataReaderPattern = "EVVIVO.FileProcessing.MetadataReader.*.dll";

        private string pluginRelativePath;

        /// <summary>
        /// Filled once by LoadPluginAssemblies, with converter assemblies added before reader
        /// assemblies.
        /// </summary>
        private List<Assembly> _loadedPluginAssemblies = new List<Assembly>();

        public PluginLoadingService(string pluginRelativePath)
        {
            this.pluginRelativePath = pluginRelativePath;

            LoadPluginAssemblies();
        }

        private void LoadPluginAssemblies()
        {
            string[] pluginConvertPaths = Directory.GetFiles(pluginRelativePath, pluginSearchPattern, SearchOption.AllDirectories);
            string[] pluginReadersPaths = Directory.GetFiles(pluginRelativePath, pluginSearchMetadataReaderPattern, SearchOption.AllDirectories);

            foreach (var item in pluginConvertPaths)
            {
                // The converter pattern also matches the Convert.Common assembly, which is skipped
                // here by a substring test on the full path.
                if (!item.Contains("EVVIVO.FileProcessing.Convert.Common"))
                {
                    var assembly = Assembly.LoadFrom(item);
                    _loadedPluginAssemblies.Add(assembly);
                }
            }

            foreach (var item in pluginReadersPaths)
            {
                if (!item.Contains("EVVIVO.FileProcessing.Convert.Common"))
                {
                    var assembly = Assembly.LoadFrom(item);
                    _loadedPluginAssemblies.Add(assembly);
                }
            }
        }

        public void RegisterPluginAutofacModules(ContainerBuilder builder)
        {
            // Modules in every loaded assembly are registered, and an assembly containing no
            // modules adds nothing.
            builder.RegisterAssemblyModules(_loadedPluginAssemblies.ToArray());
        }
    }
}
