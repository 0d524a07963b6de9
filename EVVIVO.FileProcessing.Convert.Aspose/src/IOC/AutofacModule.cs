/*
 * Registers the converter types with an Autofac container so that each one can be resolved through
 * every interface it implements, not by its concrete type. Twelve formats are registered twice,
 * once in a Tiff-named group and once in a Png-named group. Each registration keeps Autofac's
 * default per-dependency lifetime, so every resolve creates a new instance.
 */
using EVVIVO.FileProcessing.Convert.Aspose.PowerPoint;

using Autofac;

namespace EVVIVO.FileProcessing.Convert.Aspose.IOC
{
    /// <seealso cref="Autofac.Module" />
    public class AutofacModule : Module
    {
        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <remarks>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </remarks>
        /// <param name="builder">The builder through which components can be
        /// registered.</param>
        protected override void Load(ContainerBuilder builder)
        {
            // When several registrations expose the same interface, Autofac gives a single resolve
            // the last one registered and gives an IEnumerable resolve all of them in this order,
            // so reordering these lines can change which converter a caller receives.
            builder.RegisterType<DOCToTiff>().AsImplementedInterfaces();
            builder.RegisterType<DOCXToTiff>().AsImplementedInterfaces();
            builder.RegisterType<HTMLToTiff>().AsImplementedInterfaces();
            builder.RegisterType<RTFToTiff>().AsImplementedInterfaces();
            builder.RegisterType<TXTToTiff>().AsImplementedInterfaces();
            builder.RegisterType<XMLToTiff>().AsImplementedInterfaces();
            builder.RegisterType<PPTToTiff>().AsImplementedInterfaces();
            builder.RegisterType<PPTXToTiff>().AsImplementedInterfaces();
            builder.RegisterType<XLSToTiff>().AsImplementedInterfaces();
            builder.RegisterType<XLSXToTiff>().AsImplementedInterfaces();
            // The email converters live in the Text.Email namespace, so they are named relative to
            // the enclosing namespaces.
            builder.RegisterType<Text.Email.MSGToTiff>().AsImplementedInterfaces();
            builder.RegisterType<Text.Email.EMLToTiff>().AsImplementedInterfaces();

            builder.RegisterType<DOCToPng>().AsImplementedInterfaces();
            builder.RegisterType<DOCXToPng>().AsImplementedInterfaces();
            builder.RegisterType<HTMLToPng>().AsImplementedInterfaces();
            builder.RegisterType<RTFToPng>().AsImplementedInterfaces();
            builder.RegisterType<TXTToPng>().AsImplementedInterfaces();
            builder.RegisterType<XMLToPng>().AsImplementedInterfaces();

            builder.RegisterType<PPTToPng>().AsImplementedInterfaces();
            builder.RegisterType<PPTXToPng>().AsImplementedInterfaces();
            builder.RegisterType<XLSToPng>().AsImplementedInterfaces();
            builder.RegisterType<XLSXToPng>().AsImplementedInterfaces();
            builder.RegisterType<Text.Email.MSGToPng>().AsImplementedInterfaces();
            builder.RegisterType<Text.Email.EMLToPng>().AsImplementedInterfaces();
        }
    }
}
