/*
 * Resolves file converters from an Autofac component context, either by compile-time input and
 * output file types or by matching MIME type strings at run time.
 */
using Autofac;
using EVVIVO.FileProcessing.Common.FileTypes;
using EVVIVO.FileProcessing.Convert.Common;
using System.Collections.Generic;
using System.Linq;

namespace EVVIVO.FileProcessing.Factory
{
    public class AutofacConverterLocator : IConverterLocator
    {
        private IComponentContext Context;

        public AutofacConverterLocator(IComponentContext context)
        {
            Context = context;
        }

        public IFileConverter<TInput, TOutput> GetConverter<TInput, TOutput>()
            where TInput : IFileType
            where TOutput : IFileType
        {
            return Context.Resolve<IFileConverter<TInput, TOutput>>();
        }

        public IFileConverter GetConverter(string inputMimeType, string outputMimeType)
        {
            // Resolves every registered non-generic converter and returns the first whose input
            // and output MIME types both equal the arguments, using ordinal string equality. It
            // returns null when none match, and the earliest in the resolved sequence wins among
            // duplicates.
            var converters = Context.Resolve<IEnumerable<IFileConverter>>();
            var converter = converters.FirstOrDefault(x => x.InputMimeType == inputMimeType && x.OutputMimeType == outputMimeType);
            return converter;
        }
    }
}
