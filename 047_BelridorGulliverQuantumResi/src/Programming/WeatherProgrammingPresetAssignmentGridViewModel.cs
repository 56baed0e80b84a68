/*
 * Lets every preset assignment in the weather-programming grid be deleted.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class WeatherProgrammingPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            // No assignment is ever protected from deletion here; the base class decides when this
            // check is applied.
            return true;
        }
    }
}
