/*
 * View model for the tuneable-white fixture schedule; it adds nothing to FixtureScheduleViewModel.
 */

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class WhiteTuningMainFixtureScheduleViewModel : FixtureScheduleViewModel
    {
        public WhiteTuningMainFixtureScheduleViewModel() : base()
        {

        }
    }
}
