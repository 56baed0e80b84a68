/*
 * Adds the show and close report message types, each identified by its string name, to the shared
 * partial set of UI communication types.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class QuantumResiUICommunicationType : BelridorUICommunicationTypes
    {
        public static readonly BelridorUICommunicationType ShowReport = new BelridorUICommunicationType("ShowReport");

        public static readonly BelridorUICommunicationType CloseReport = new BelridorUICommunicationType("CloseReport");
    }
}
