/*
 * Written here (not in the first commit): the paste-special options of a paste type, written from its
 * caller FloorPlanViewCommonData.GetPasteSpecialOptions. It hands on to 007's
 * PasteSpecialPreferenceFactory; a paste type without options gives null, as there.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class PasteSpecialFactory
    {
        public ReadOnlyCollection<PasteSpecialOption> GetPasteSpecialOptions(PasteTypes pasteType)
        {
            var options = PasteSpecialPreferenceFactory.GetPreferenceOptions(pasteType);
            return options == null ? null : new ReadOnlyCollection<PasteSpecialOption>(options);
        }
    }
}
