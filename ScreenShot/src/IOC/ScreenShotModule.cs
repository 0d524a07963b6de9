/*
 * Registers ScreenShot with Autofac as one shared instance.
 */
using Autofac;

namespace ScreenShot.IOC
{
    public class ScreenShotModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One instance lets Capture see the window state that GetWindows saved.
            builder.RegisterType<ScreenShot>().AsImplementedInterfaces().SingleInstance();
            base.Load(builder);
        }
    }
}
