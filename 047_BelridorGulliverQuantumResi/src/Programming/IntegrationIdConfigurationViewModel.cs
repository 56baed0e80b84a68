/*
 * Supplies the full path of IntegrationInfo.pdf inside the application's folder for read-only
 * files.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class IntegrationIdConfigurationViewModel : ViewModelBase
    {
        #region override

        public override void Initialize()
        {
            base.Initialize();
        }

        #endregion

        public string Path
        {
            get
            {
                // The path is built again on every read from the current configuration, and the
                // file's existence is not checked.
                return System.IO.Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, @"IntegrationInfo.pdf");
            }
        }
    }
}
