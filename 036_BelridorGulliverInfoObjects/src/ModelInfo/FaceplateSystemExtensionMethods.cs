/*
 * Classifies FaceplateSystem enum values for callers: which preference category a system uses,
 * whether it counts as architectural, Pico, Vierti or a third-party accessory, and how many Vierti
 * columns it has. Each method is a fixed switch or equality test that uses no database or state,
 * so a new enum value must be added here by hand wherever it belongs.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class FaceplateSystemExtensionMethods
    {
        /// <summary>
        /// Any system not listed, such as Palladiom, falls through to QuantumTStarFaceplates, the
        /// same value the NovaTStar case sets.
        /// </summary>
        public static PreferenceInfoType PreferenceType(this FaceplateSystem facePlateSystem)
        {
            var pt = PreferenceInfoType.QuantumTStarFaceplates;
            switch (facePlateSystem)
            {
                case FaceplateSystem.NovaTStar:
                    pt = PreferenceInfoType.QuantumTStarFaceplates;
                    break;

                case FaceplateSystem.Designer:
                case FaceplateSystem.LSIDesigner:
                case FaceplateSystem.Vierti1CSquare:
                case FaceplateSystem.Vierti2CSquare:
                case FaceplateSystem.Vierti1CRound:
                case FaceplateSystem.Vierti2CRound:
                    pt = PreferenceInfoType.RadioRAFaceplates;
                    break;

                case FaceplateSystem.QSG:
                    pt = PreferenceInfoType.QSGFaceplates;
                    break;

                case FaceplateSystem.TableTopKeypad:
                    pt = PreferenceInfoType.TableTopKeypadFaceplates;
                    break;

                case FaceplateSystem.Euro:
                    pt = PreferenceInfoType.NovaFaceplates;
                    break;
            }

            return pt;
        }

        public static bool IsArchitecturalFaceplateSystem(this FaceplateSystem faceplateSystem)
        {
            if (faceplateSystem == FaceplateSystem.Nova ||
                faceplateSystem == FaceplateSystem.NovaTStar ||
                faceplateSystem == FaceplateSystem.ArchitecturalGlass ||
                faceplateSystem == FaceplateSystem.ArchitecturalGlassInternational ||
                faceplateSystem == FaceplateSystem.Euro ||
                faceplateSystem == FaceplateSystem.ArchitecturalGlassNonInsert)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for ArchitecturalGlass, Designer, LSIDesigner and ArchitecturalGlassNonInsert only.
        /// This list overlaps IsArchitecturalFaceplateSystem only in the two glass systems.
        /// </summary>
        public static bool FaceplateSystemGangaleWithArchitecturalGlassFaceplate(this FaceplateSystem faceplateSystem)
        {
            if (faceplateSystem == FaceplateSystem.ArchitecturalGlass ||
                faceplateSystem == FaceplateSystem.Designer ||
                faceplateSystem == FaceplateSystem.LSIDesigner ||
                faceplateSystem == FaceplateSystem.ArchitecturalGlassNonInsert)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsTJPalladiomAccessory(this FaceplateSystem faceplateSystem)
        {
            return faceplateSystem == FaceplateSystem.ThirdPartyAccessory;
        }

        /// <summary>
        /// Covers the wired, LSI and international Pico systems.
        /// </summary>
        public static bool IsFreeStandingPico(this FaceplateSystem faceplateSystem)
        {
            return faceplateSystem == FaceplateSystem.PICO ||
                   faceplateSystem == FaceplateSystem.LSIPico ||
                   faceplateSystem == FaceplateSystem.PICOINTL;
        }

        public static bool IsViertiKeypad(this FaceplateSystem faceplateSystem)
        {
            if (faceplateSystem == FaceplateSystem.Vierti1CSquare ||
                faceplateSystem == FaceplateSystem.Vierti2CSquare ||
                faceplateSystem == FaceplateSystem.Vierti1CRound ||
                faceplateSystem == FaceplateSystem.Vierti2CRound)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gives 0 for every non-Vierti system, so a positive result implies IsViertiKeypad is
        /// true.
        /// </summary>
        public static int GetNumberOfViertiColumns(this FaceplateSystem faceplateSystem)
        {
            switch (faceplateSystem)
            {
                case FaceplateSystem.Vierti1CSquare: return 1;
                case FaceplateSystem.Vierti2CSquare: return 2;
                case FaceplateSystem.Vierti1CRound: return 1;
                case FaceplateSystem.Vierti2CRound: return 2;
                default: return 0;
            }
        }
    }
}
