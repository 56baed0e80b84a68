/*
 * Lists accessory receptacle types. Each member carries an I18NInformation string id for its
 * display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum AccessoryTypes
    {
        /// <summary>
        /// None
        /// </summary>
        [I18NInformation(241)]
        None = 0,

        /// <summary>
        /// Duplex Receptacle
        /// </summary>
        [I18NInformation(27371)]
        DuplexReceptacle = 1,

        /// <summary>
        /// USB Receptacle
        /// </summary>
        [I18NInformation(27370)]
        USBReceptacle = 2,
        // named by 033, written here; numbers not in the first commit
        FanController = 3,
        LowVoltageVCRSwitch = 4
    }
}
