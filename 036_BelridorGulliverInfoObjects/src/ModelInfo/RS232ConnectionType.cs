using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Define possible RS232Connection type.
    /// </summary>
    public enum RS232ConnectionType : byte
    {
        /// <summary>
        /// None.
        /// </summary>
        [I18NInformation(21643)]
        None = 0,

        /// <summary>
        /// Typical RS232.
        /// </summary>
        [I18NInformation(23123)]
        Typical = 1,

        /// <summary>
        /// RS232 connection with a Vista 128 alarm panel.
        /// </summary>
        [I18NInformation(23124)]
        Vista128Panel = 2,

        /// <summary>
        /// RS232 connection with a Vista security alarm panel.
        /// </summary>
        [I18NInformation(23125)]
        VistaSecurityPanel = 3,
        // members named by 007, written here; numbers not in the first commit
        BelridorEcp_2WayCommunication = 4
    }
}
