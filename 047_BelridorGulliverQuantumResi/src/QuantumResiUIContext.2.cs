using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class QuantumResiUIContext : BelridorUIContexts
    {
        /// <summary>
        /// Home Owner Edit Report
        /// </summary>
        public static readonly BelridorUIContext HomeOwnerEditReport = new BelridorUIContext("HomeOwnerEditReport");
    }
}
