/*
 * Declares an internal sealed class whose constructor and two private settings event handlers all
 * have empty bodies, so it holds no state and does nothing.
 */
using System.Configuration;
using Microsoft.SqlServer.Server;
using SCM = System.Configuration.ConfigurationManager;

namespace Capture.Core.DataLayer
{
    internal sealed class ClusterDefault
    {
        public ClusterDefault()
        {
        }

        private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e)
        {
        }
        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


    }
}
