/*
 * Declares the settings access that configurations share: an agent over app.config, a read of one
 * app setting by key, and a write of a key and value. The MSIX configuration reads its
 * troubleshooting instance name and log count through these.
 */
using System.Configuration;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    public interface IConfigurationBase
    {
        /// <summary>
        /// ConfigAgent handles app.config.  We don't want to directly use ConfigurationManager class
        /// because it is not unit testable, and because content of app.config tend to be volatile. 
        /// </summary>
        ConfigAgent ConfigAgent { get; }

        string GetAppSettingKeyValue(string key);

        /// <summary>
        /// Update application XYZ.Configuration.xml
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void UpdateAppSettingKeyValuePair(string key, string value);
    }
}
