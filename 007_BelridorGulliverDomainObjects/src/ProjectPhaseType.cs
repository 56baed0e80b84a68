/*
 * Defines a fixed set of project phases, each with a byte Code that serves as its identity and an
 * Order used only for sorting. Code and Order differ, so Bid sorts before Submittal. Lookups, the
 * report list and the quotation flags all compare phases by Code. The available phases come from
 * Values, which filters the declared instances through the base class's per-product lookup.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class ProjectPhaseType : TypeSafeEnum
    {
        [I18NInformationAttribute(3350)]
        public static ProjectPhaseType None = new ProjectPhaseType(0, 1); //Code:0 Order:1
        [I18NInformationAttribute(21948), I18NName(26964)]
        public static ProjectPhaseType Design = new ProjectPhaseType(1, 2); //Code:1 Order:2
        [I18NInformationAttribute(21614)]
        public static ProjectPhaseType Submittal = new ProjectPhaseType(2, 4); //Code:2 Order:4
        [I18NInformationAttribute(26401)]
        public static ProjectPhaseType Bid = new ProjectPhaseType(3, 3); //Code:3 Order:3
        [I18NInformationAttribute(28212)]
        public static ProjectPhaseType Activated = new ProjectPhaseType(4, 5); //Code:4 Order:5

        public ProjectPhaseType(byte code, int order)
        {
            this.Code = code;
            this.Order = order;
        }

        public int Order
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds a fresh array on every read, so callers may change it without affecting other
        /// readers.
        /// </summary>
        public static ProjectPhaseType[] Values
        {
            get
            {
                return GetValuesForCurrentProduct<ProjectPhaseType>().ToArray();
            }
        }

        /// <summary>
        /// With all five phases available, this yields Design (2), Bid (3), Submittal (4) in
        /// ascending Order.
        /// </summary>
        public static IList<ProjectPhaseType> ProjectPhaseTypeForReports
        {
            get
            {
                // exclude Activated and None Phase for Report Creation
                return (new List<ProjectPhaseType>(ProjectPhaseType.Values))
                    .Where(item => item != ProjectPhaseType.Activated && !(item.Code == ProjectPhaseType.None.Code))
                    .OrderBy(item => item.Order)
                    .ToList();
            }
        }

        public byte Code
        {
            get;
            private set;
        }

        public bool IsBidOrDesignPhase
        {
            get
            {
                return this.Code == ProjectPhaseType.Design.Code || this.Code == ProjectPhaseType.Bid.Code;
            }
        }

        /// <summary>
        /// Scans Values in turn and returns null when no phase available for the current product
        /// has this code.
        /// </summary>
        public static ProjectPhaseType FromCode(byte code)
        {
            foreach (ProjectPhaseType type in Values)
            {
                if (type.Code == code)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Fills three slots standing for Design, Bid and Submittal; the matching slot gets "Y" and
        /// the rest stay empty. For example, Bid gives ["", "Y", ""], while None and Activated
        /// leave all three empty.
        /// </summary>
        public static string[] GetQttTagValueBasedOnPhaseType(ProjectPhaseType projectPhaseType)
        {
            string[] phaseTypeNudgetValue = new string[3] { "", "", "" };
            if (projectPhaseType.Code == ProjectPhaseType.Design.Code)
            {
                phaseTypeNudgetValue[0] = "Y";
            }
            else if (projectPhaseType.Code == ProjectPhaseType.Bid.Code)
            {
                phaseTypeNudgetValue[1] = "Y";
            }
            else if (projectPhaseType.Code == ProjectPhaseType.Submittal.Code)
            {
                phaseTypeNudgetValue[2] = "Y";
            }
            return phaseTypeNudgetValue;
        }
    }
}
