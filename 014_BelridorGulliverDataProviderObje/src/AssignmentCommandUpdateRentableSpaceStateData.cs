/*
 * Reads six room-state parameters of an update-rentable-space command from the preset assignment.
 * Each property passes its AssignmentCommandParameterType to
 * GetDefaultValueForRoomPropertiesParameter, which returns the stored int? unchanged except that
 * 0xff00 becomes null. Unlike the other assignment wrappers, these results stay nullable int and
 * do not pass through GetDefaultValue.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around PresetAssignment that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AssignmentCommandUpdateRentableSpaceStateData : AssignmentCommandParameterDataBase
    {
        #region Constructors

        /// <summary>
        /// Construct a PresetAssignmentData around passed presetAssignment
        /// </summary>
        /// <param name="presetAssignment">the presetAssignment object to wrap</param>
        public AssignmentCommandUpdateRentableSpaceStateData(IDomainObject presetAssignment)
            : base(presetAssignment)
        {
        }
        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the rented space state parameter.
        /// </summary>
        public int? RentedSpaceState
        {
            get
            {
                // The same 0xff00-to-null mapping applies to all six properties that follow.
                return GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType.RentedSpaceState);
            }
        }

        /// <summary>
        /// Gets the automation enabled / PMS render control parameter.
        /// </summary>
        public int? AutomationEnabled
        {
            get
            {
                return GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType.AutomationEnabled);
            }
        }

        /// <summary>
        /// Gets the initial entry pending parameter.
        /// </summary>
        public int? InitialEntryPending
        {
            get
            {
                return GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType.InitialEntryPending);
            }
        }

        /// <summary>
        /// Gets the turn down scene activation pending parameter.
        /// </summary>
        public int? TurnDownSceneActivationPending
        {
            get
            {
                return GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType.TurnDownSceneActivationPending);
            }
        }

        /// <summary>
        /// Gets the do-not-disturb state parameter.
        /// </summary>
        public int? DoNotDisturbState
        {
            get
            {
                return GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType.DoNotDisturbState);
            }
        }

        /// <summary>
        /// Gets the "make up room" state parameter.
        /// </summary>
        public int? MakeUpRoomState
        {
            get
            {
                return GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType.MakeUpRoomState);
            }
        }

        #endregion

        #region Private utility methods

        /// <summary>
        /// A stored 1 returns 1 and a stored 0 returns 0. A stored 0xff00 (65280) returns null, and
        /// a missing value stays null because the comparison with 0xff00 is false.
        /// </summary>
        private int? GetDefaultValueForRoomPropertiesParameter(AssignmentCommandParameterType parameterType)
        {
            int? rawResult = presetAssignment.GetAssignmentCommandParameterValue(parameterType);
            if (rawResult == 0xff00)
            {
                rawResult = null;
            }

            return rawResult;
        }

        #endregion
    }
}
