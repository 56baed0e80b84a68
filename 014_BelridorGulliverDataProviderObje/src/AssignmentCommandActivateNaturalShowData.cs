/*
 * Reads the parameters of an activate-natural-show command from the preset assignment. The show ID
 * comes from the parameter's actual value, and fade and delay come from stored parameter values.
 * Intensity depends on the show: GetIntensityValue looks the show up in the shared cache by that
 * ID and withholds the intensity when the show itself affects intensity.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around PresetAssignment that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AssignmentCommandActivateNaturalShowData : AssignmentCommandParameterDataBase
    {
        #region Constructors

        /// <summary>
        /// Construct a PresetAssignmentData around passed presetAssignment
        /// </summary>
        /// <param name="presetAssignment">the presetAssignment object to wrap</param>
        public AssignmentCommandActivateNaturalShowData(IDomainObject presetAssignment)
            : base(presetAssignment)
        {
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the Natural Show ID.
        /// </summary>
        /// <value>
        /// The Natural Show ID.
        /// </value>
        public long NaturalShowID
        {
            // Uses GetAssignmentCommandParameterActualValue, whereas the other properties use
            // GetAssignmentCommandParameterValue. GetIntensityValue relies on this ID to find the
            // show.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterActualValue(AssignmentCommandParameterType.NaturalShowID)); }
        }

        /// <summary>
        /// Gets the intensity.
        /// </summary>
        /// <value>
        /// The intensity.
        /// </value>
        public long? Intensity
        {
            // Can be null even when an intensity parameter is stored; see GetIntensityValue.
            get { return GetIntensityValue(); }
        }

        /// <summary>
        /// Gets the fade.
        /// </summary>
        /// <value>
        /// The fade.
        /// </value>
        public long Fade
        {
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Fade)); }
        }

        /// <summary>
        /// Gets the delay.
        /// </summary>
        /// <value>
        /// The delay.
        /// </value>
        public long Delay
        {
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.Delay)); }
        }
        #endregion

        #region Private utility methods

        /// <summary>
        /// Each call reads NaturalShowID and fetches the NaturalShow from the cache, casting the ID
        /// to uint for the lookup. When the show's DoesAffectIntensity is true, it returns null.
        /// Otherwise it returns the IntensityValue parameter: a show with DoesAffectIntensity false
        /// and a stored 75 gives 75, and the same show with DoesAffectIntensity true gives null.
        /// </summary>
        private long? GetIntensityValue()
        {
            NaturalShow naturalShow = Cache.GetCache().Get(ObjectType.NaturalShow, (uint)NaturalShowID) as NaturalShow;
            if (naturalShow.DoesAffectIntensity)
            {
                return null;
            }
            
            return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.IntensityValue));
        }

        #endregion
    }
}
