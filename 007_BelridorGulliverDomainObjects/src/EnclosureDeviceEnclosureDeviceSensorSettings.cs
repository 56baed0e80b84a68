/*
 * Gives each device its own lazily loaded sensor settings child, which is null until settings are
 * pasted or set on the device, in which case callers fall back to area and project settings.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class EnclosureDevice
    {
        /// <summary>
        /// Contains SensorSettings for this <see cref="EnclosureDevice"/>.
        /// </summary>
        private SensorSettingsSingleChild sensorSettingsSingleChild;

        #region Properties

        /// <summary>
        /// Gets the device type sensor settings.
        /// </summary>
        /// <value>The device type sensor settings.</value>
        private SensorSettingsSingleChild SensorSettingsSingleChild
        {
            get
            {
                // Built once, named with the localized sensor settings string and fetched from
                // storage on first access.
                if (sensorSettingsSingleChild == null)
                {
                    sensorSettingsSingleChild = new SensorSettingsSingleChild(this,
                        VisualIdManager.GetManager().GetString(I18NStringKey.SensorSettings));
                    // Clear and SetNew in other members act on this single instance, so the
                    // property's value follows them.
                    sensorSettingsSingleChild.Fetch();
                }

                return sensorSettingsSingleChild;
            }
        }

        /// <summary>
        /// Gets the sensor settings.
        /// </summary>
        /// <value>The sensor settings.</value>
        public SensorSettings SensorSettings => SensorSettingsSingleChild.Value;

        #endregion
    }
}
