/*
 * Registers each listed converter with Autofac under the interfaces it implements, so callers
 * resolve a converter by an interface such as IFileConverter<ITIFFileType,IPDFFileType> rather
 * than by its concrete class.
 */
using Autofac;

namespace EVVIVO.FileProcessing.Convert.Nuance.IOC
{
    public class AutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // AsImplementedInterfaces exposes only the interfaces, not the concrete type. A
            // consumer asking for PDFToTIFF directly would fail to resolve it.
            builder.RegisterType<PDFToTIFF>().AsImplementedInterfaces();
            builder.RegisterType<JPGToTIFF>().AsImplementedInterfaces();
            builder.RegisterType<PNGToTIFF>().AsImplementedInterfaces();
            builder.RegisterType<GIFToTIFF>().AsImplementedInterfaces();
            builder.RegisterType<BMPToTIFF>().AsImplementedInterfaces();
            builder.RegisterType<TIFFToTIFF>().AsImplementedInterfaces();
            builder.RegisterType<TIFFToPDF>().AsImplementedInterfaces();
            builder.RegisterType<PNGToPNG>().AsImplementedInterfaces();
            builder.RegisterType<TIFFToPNG>().AsImplementedInterfaces();
            builder.RegisterType<JPGToPNG>().AsImplementedInterfaces();
            builder.RegisterType<BMPToPNG>().AsImplementedInterfaces();
            builder.RegisterType<GIFToPNG>().AsImplementedInterfaces();
            builder.RegisterType<PDFToPNG>().AsImplementedInterfaces();
        }
    }
}
