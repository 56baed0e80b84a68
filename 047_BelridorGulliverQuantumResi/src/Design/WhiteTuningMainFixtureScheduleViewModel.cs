/*
 * View model for the tuneable-white fixture schedule; it adds nothing to FixtureScheduleViewModel.
 */
using Belridor.Gulliver.Application;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class WhiteTuningMainFixtureScheduleViewModel : FixtureScheduleViewModel
    {
        public WhiteTuningMainFixtureScheduleViewModel() : base()
        {

        }
    }
}
