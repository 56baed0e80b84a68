/*
 * Builds the white-tuning fixture schedule screen by attaching two child view composers to named
 * regions of the main schedule view. The main view model passed to the base class backs that view.
 * The white-tuning schedule goes into one region and the DALI type 8 schedule into the other.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class for WhiteTuningFixtureScheduleViewComposer
    /// </summary>
    public class WhiteTuningFixtureScheduleViewComposer : CompositeViewComposer<WhiteTuningMainFixtureScheduleView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WhiteTuningFixtureScheduleViewComposer" /> class.
        /// </summary>
        public WhiteTuningFixtureScheduleViewComposer(
            WhiteTuningMainFixtureScheduleViewModel whiteTuningMainFixtureScheduleViewModel,
            ViewComposer<WhiteTuningFixtureScheduleViewModel, WhiteTuningFixtureScheduleView> whiteTuningFixtureScheduleViewComposer,
            ViewComposer<CommercialDaliType8FixtureScheduleViewModel, CommercialDaliType8FixtureScheduleView> commercialDaliType8FixtureScheduleViewComposer)
            : base(whiteTuningMainFixtureScheduleViewModel)
        {
            // The check runs once, in the constructor. For any other product type both regions
            // stay empty, so neither child schedule is shown.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                this.AddViewComposerToRegion("WhiteTuningFixtureScheduleRegion", whiteTuningFixtureScheduleViewComposer);
                this.AddViewComposerToRegion("DaliType8FixtureScheduleRegion", commercialDaliType8FixtureScheduleViewComposer);
            }
        }
    }
}
