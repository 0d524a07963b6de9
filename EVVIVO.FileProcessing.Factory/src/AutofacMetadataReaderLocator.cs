/*
 * Resolves the metadata reader registered for a given file type from an Autofac component context.
 * The method is reachable only through the IFileMetadataReaderLocator interface.
 */
using Autofac;
using EVVIVO.FileProcessing.Convert.Common;

namespace EVVIVO.FileProcessing.Factory
{
    public class AutofacMetadataReaderLocator : IFileMetadataReaderLocator
    {
        private IComponentContext Context;

        public AutofacMetadataReaderLocator(IComponentContext context)
        {
            Context = context;
        }

        IFileMetadataReader<TInput> IFileMetadataReaderLocator.GetReader<TInput>()
        {
            return Context.Resolve<IFileMetadataReader<TInput>>();
        }
    }
}
