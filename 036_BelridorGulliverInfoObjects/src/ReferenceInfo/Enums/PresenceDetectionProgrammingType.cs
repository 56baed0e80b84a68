/*
 * A type-safe enum of presence-detection programming types. It has nine static instances with IDs
 * 1 to 9, each tagged with its localisation key. GetValues relies on the base class's GetValues<T>
 * to collect the instances. FromID looks an instance up by number. Each instance maps to a
 * RentableSpaceProgrammingType with the same ID and reports whether its type needs integrations.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums
{
    public class PresenceDetectionProgrammingType : TypeSafeEnum
    {
        /// <summary>
        /// Private constructor: the only instances are the static fields below.
        /// </summary>
        private PresenceDetectionProgrammingType(int code)
        {
            ID = (uint)code;
        }

        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeInitialEntry)]
        public static PresenceDetectionProgrammingType InitialEntry = new PresenceDetectionProgrammingType(1);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeStandardEntry)]
        public static PresenceDetectionProgrammingType StandardEntry = new PresenceDetectionProgrammingType(2);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeTurndownService)]
        public static PresenceDetectionProgrammingType TurndownService = new PresenceDetectionProgrammingType(3);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeRentedStaffEntry)]
        public static PresenceDetectionProgrammingType RentedStaffEntry = new PresenceDetectionProgrammingType(4);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeUnrentedEntry)]
        public static PresenceDetectionProgrammingType UnrentedEntry = new PresenceDetectionProgrammingType(5);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeUnrentedVacancy)]
        public static PresenceDetectionProgrammingType UnrentedVacancy = new PresenceDetectionProgrammingType(6);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeInitialStartVacancy)]
        public static PresenceDetectionProgrammingType InitialVacancy = new PresenceDetectionProgrammingType(7);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeDelayedVacancy)]
        public static PresenceDetectionProgrammingType DelayedVacancy = new PresenceDetectionProgrammingType(8);
        [I18NInformation(I18NStringKey.k_iEnumPresenceDetectionProgrammingTypeFalseVacancyCorrection)]
        public static PresenceDetectionProgrammingType FalseVacancyCorrection = new PresenceDetectionProgrammingType(9);

        public static PresenceDetectionProgrammingType[] GetValues()
        {
            // Returns a new array on every call.
            return GetValues<PresenceDetectionProgrammingType>().ToArray();
        }

        public static PresenceDetectionProgrammingType FromID(int id)
        {
            // Gives null for an ID no instance has, such as 0 or 10, and throws if two instances
            // share an ID. The int argument and the uint ID are compared as long, so a negative id
            // never matches.
            return GetValues().SingleOrDefault(p => p.ID == id);
        }

        public uint ID
        {
            get;
            private set;
        }

        public RentableSpaceProgrammingType RentableSpaceProgrammingType
        {
            get
            {
                // Fetches by the same number on every get. For example, DelayedVacancy (8) calls
                // Fetch(8).
                return RentableSpaceProgrammingType.Fetch(ID);
            }
        }

        public bool ProgrammingTypeRequiresIntegrations
        {
            // Compares references against the static instances. It is true for IDs 1, 3, 4, 5 and
            // 6, and false for StandardEntry, InitialVacancy, DelayedVacancy and
            // FalseVacancyCorrection.
            get { return this == InitialEntry || this == TurndownService || this == RentedStaffEntry || this == UnrentedEntry || this == UnrentedVacancy; }
        }
    }
}
