/*
 * Panel kinds with fixed values 0 to 5, where only LPPanel through GPPanel carry text keys.
 * CCPPanel alone has a second key, flavored TextFlavor.Display.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PanelType
    {
        Unknown = 0,
        
        [I18NInformation(20514)]
        LPPanel =1,

        /// <summary>
        /// This entry should now read Controller Panel, 
        /// but for the sake of backward compatibility is retained as CCPPanel.
        /// </summary>
        [I18NInformation(20515)]
        [I18NInformation(TextFlavor.Display, 23030)]
        CCPPanel = 2,

        [I18NInformation(23032)]
        XPPanel = 3,

        [I18NInformation(23031)]
        GPPanel = 4,

        /// <summary>
        /// Used for Radioras 2 QS Loads
        /// </summary>
        QSDinPanel = 5

    }
}
