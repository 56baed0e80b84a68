/*
 * Holds the target light state for one natural show step assignment: the curve guide id, the auto
 * vibrancy flag as 0 or 1, an optional intensity, colour temperature and vibrancy.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowAssignmentGoToLoadStateData : IDataObject
    {
		public long ObjectID { get; set; }
		public long NaturalShowCurveGuideID { get; set; }
		public long GUIAutoVibrancy { get; set; }
		public long? Intensity { get; set; }
		public long CCT { get; set; }
		public long Vibrancy { get; set; }

		public void Dispose()
        {
        }
    }
}
