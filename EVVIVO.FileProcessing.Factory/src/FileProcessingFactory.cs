/*
 * Builds and owns an Autofac container holding plugin converters, metadata readers and the three
 * locator services, and resolves converters and readers from it. The container is built either at
 * construction from a plugin directory or by the first AddPlugin call. Later AddPlugin calls add
 * registrations to the existing container. Every lookup throws until a container exists, and
 * Dispose releases it.
 */
using Autofac;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EVVIVO.FileProcessing.Factory
{
    public class FileProcessingFactory : IDisposable
    {
        private IContainer _container;

        /// <summary>
        /// Leaves the container null, so AddPlugin must be called before any lookup succeeds.
        /// </summary>
        public FileProcessingFactory()
        {
        }
        public FileProcessingFactory(string pluginPath)
        {
            var builder = new ContainerBuilder();
            // A null or empty path skips plugin scanning, giving a container that holds only the
            // locator services.
            if (!string.IsNullOrEmpty(pluginPath))
            {
                var pluginLoader = new PluginLoadingService(pluginPath);
                pluginLoader.RegisterPluginAutofacModules(builder);
            }
            builder.RegisterType<FileTypeLocator>().As<IFileTypeLocator>();
            builder.RegisterType<AutofacMetadataReaderLocator>().As<IFileMetadataReaderLocator>();
            builder.RegisterType<AutofacConverterLocator>().As<IConverterLocator>();
            _container = builder.Build();
        }

        public void AddPlugin(string pluginPath)
        {
            var builder = new ContainerBuilder();
            var assembly = Assembly.LoadFrom(pluginPath);
            builder.RegisterAssemblyModules(assembly);
            // With no container yet, as after the parameterless constructor, the locator services
            // are registered alongside the first plugin's modules. Otherwise only the plugin's
            // modules are merged in, since the locators are already registered.
            if (_container == null)
            {
                builder.RegisterType<AutofacConverterLocator>().As<IConverterLocator>();
                builder.RegisterType<AutofacMetadataReaderLocator>().As<IFileMetadataReaderLocator>();
                builder.RegisterType<FileTypeLocator>().As<IFileTypeLocator>();
                _container = builder.Build();
            }
            else
            {
                builder.Update(_container);
            }
        }

        public void Dispose()
        {
            _container?.Dispose();
        }

        public IFileConverter GetConverterByName(string inputFileMimeType, string outputFileMimeType)
        {
            if (_container == null)
            {
                throw new NullReferenceException("No converters have been registered.");
            }
            var converters = _container.Resolve<IEnumerable<IFileConverter>>();
            // This is the same first-match MIME lookup as AutofacConverterLocator, resolved from
            // the factory's own container, and it returns null when nothing matches.
            var converter = converters.FirstOrDefault(x => x.InputMimeType == inputFileMimeType && x.OutputMimeType == outputFileMimeType);
            return converter;
        }

        public IFileConverter<InputType, OutputType> GetConverter<InputType, OutputType>()
            where InputType : IFileType
            where OutputType : IFileType
        {
            if (_container == null)
            {
                throw new NullReferenceException("No converters have been registered.");
            }
            return _container.Resolve<IFileConverter<InputType, OutputType>>();
        }

        public IFileMetadataReader<InputType> GetMetadataReader<InputType>()
            where InputType : IFileType
        {
            if (_container == null)
            {
                throw new NullReferenceException("No readers have been registered.");
            }
            return _container.Resolve<IFileMetadataReader<InputType>>();
        }
    }
}
