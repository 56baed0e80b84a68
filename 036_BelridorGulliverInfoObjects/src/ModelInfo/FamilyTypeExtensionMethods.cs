/*
 * Classifiers on FamilyType used for keypad, engraving, faceplate, MyRoom and auto-modeling
 * decisions. Each compares the value with a fixed set and returns false for anything unnamed,
 * except IsFaceplateEngravingSupported, which defaults to true. IsPowPack builds on IsVivePowPack,
 * and IsAutoModelSupported combines IsPowPack with a private read-only exclusion set. Adding a
 * family to either of those therefore changes auto-modeling. No other state is held.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// FamilyType Extensions
    /// </summary>
    public static class FamilyTypeExtensionMethods
    {
        /// <summary>
        /// autoModelUnsupportedTypes
        /// </summary>
        private static readonly HashSet<FamilyType> autoModelUnsupportedTypes = new HashSet<FamilyType>()
        {
            FamilyType.LoadInterface,
            FamilyType.Hybrid,
            FamilyType.PowerPack,
            FamilyType.Interface,
            FamilyType.ViveReceptacles,
            FamilyType.OblaniaEquipment,
            FamilyType.Maestro,
            FamilyType.RFDarterHybridKeypads,
            FamilyType.ViertiHybridKeypads,
            FamilyType.ViertiHybridSwitches,
            FamilyType.InLineDevices
        };

        /// <summary>
        /// Determines if the family is a Maestro.  This includes ViveMaestro.
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a Maestro</returns>
        public static bool IsMaestro(this FamilyType familyType)
        {
            // ViveMaestro counts as a Maestro here. The auto-model exclusion set holds only
            // Maestro itself, so the two are treated differently there.
            return (familyType == FamilyType.Maestro || familyType == FamilyType.ViveMaestro);
        }

        /// <summary>
        /// Determines if the family is a PowPack.  This includes VivePowPack and ViveEmergencyPowPack
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a PowPack</returns>
        public static bool IsPowPack(this FamilyType familyType)
        {
            // Accepts PowPack and, through IsVivePowPack, VivePowPack and ViveEmergencyPowPack.
            // PowerPack is a different value and is not matched.
            return (familyType == FamilyType.PowPack || IsVivePowPack(familyType));
        }


        /// <summary>
        /// Determines if the family is a PowPack.  This includes VivePowPack and ViveEmergencyPowPack
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a PowPack</returns>
        public static bool IsVivePowPack(this FamilyType familyType)
        {
            // These are the same two Vive values that IsPowPack, and through it
            // IsAutoModelSupported, rely on.
            if (familyType == FamilyType.VivePowPack || familyType == FamilyType.ViveEmergencyPowPack)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Determines if the family is a HWI Keypad
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a HWI Keypad</returns>
        public static bool IsHWIKeypad(this FamilyType familyType)
        {
            bool isHwiKeypad = false;
            // Twelve families count as HWI keypads, including the BangOlufsen, phantom and custom
            // HWI ones. SeeTouchEuro is not among them, although IsInternationalKeypad accepts it.
            if (familyType == FamilyType.SeeTouchHWI ||
                familyType == FamilyType.SignatureSeriesHWI ||
                familyType == FamilyType.ArchitraveHWI ||
                familyType == FamilyType.LargeButtonArchitraveHWI ||
                familyType == FamilyType.SlimHWI ||
                familyType == FamilyType.LargeHWI ||
                familyType == FamilyType.EuropeanHWI ||
                familyType == FamilyType.EuropeanBangOlufsen ||
                familyType == FamilyType.SeeTouchBangOlufsen ||
                familyType == FamilyType.SeeTouchInternationalHWI ||
                familyType == FamilyType.PhantomHWIKeypad ||
                familyType == FamilyType.CustomHWIKeypad)
            {
                isHwiKeypad = true;
            }
            return isHwiKeypad;
        }

        /// <summary>
        /// Determines if the family supports custom faceplates.
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family supports custom faceplates</returns>
        public static bool DoesSupportCustomFaceplate(this FamilyType familyType)
        {
            // Only LargeButtonArchitraveHWI qualifies; every other family returns false.
            return (familyType == FamilyType.LargeButtonArchitraveHWI);
        }

        /// <summary>
        /// Determines if the family is an International Keypad
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is an International Keypad</returns>
        public static bool IsInternationalKeypad(this FamilyType familyType)
        {
            bool isInternationalKeypad = false;
            // This family-level test differs from the FamilyGroupType overload of the same name,
            // which checks the InternationalSeetouch group and the square Palladiom groups
            // instead.
            if (familyType == FamilyType.SeeTouchInternationalHWI ||
                familyType == FamilyType.SeeTouchEuro)
            {
                isInternationalKeypad = true;
            }
            return isInternationalKeypad;
        }

        /// <summary>
        /// Determines if the family is one of the CSD supported SeeTouch or Signature keypad
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a CSD supported SeeTouch or Signature keypad</returns>
        public static bool IsTargetCSDSeeTouchOrSignatureKeypad(this FamilyType familyType)
        {
            bool isKeypad = false;
            // Mixes QS and HWI families. Hybrid, SeeTouchHwqs and CustomQSKeypad are included
            // alongside the SeeTouch and Signature HWI variants and SeeTouchBangOlufsen.
            switch (familyType)
            {
                case FamilyType.SeeTouch:
                case FamilyType.Hybrid:
                case FamilyType.SeeTouchHwqs:
                case FamilyType.SignatureSeries:
                case FamilyType.SeeTouchHWI:
                case FamilyType.SignatureSeriesHWI:
                case FamilyType.SeeTouchBangOlufsen:
                case FamilyType.CustomQSKeypad:
                    isKeypad = true;
                    break;
            }
            return isKeypad;
        }

        /// <summary>
        /// Determines if the family is one of the CSD supported SeeTouch - International or European keypad
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a CSD supported International or European keypad</returns>
        public static bool IsTargetCSDSeeTouchInternationalOrEuropeanKeypad(this FamilyType familyType)
        {
            bool isKeypad = false;
            // CustomQSKeypad also appears in IsTargetCSDSeeTouchOrSignatureKeypad, so it passes
            // both CSD keypad checks. The other four are European or international variants.
            switch (familyType)
            {
                case FamilyType.SeeTouchEuro:
                case FamilyType.EuropeanHWI:
                case FamilyType.EuropeanBangOlufsen:
                case FamilyType.SeeTouchInternationalHWI:
                case FamilyType.CustomQSKeypad:
                    isKeypad = true;
                    break;
            }
            return isKeypad;
        }


        /// <summary>
        /// Determines if the family is one of the CSD supported Keypad which could be connected to DKP+
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a CSD supported keypad compatible with DKP+</returns>
        public static bool IsCSDCompatibleWithDKP(this FamilyType familyType)
        {
            bool isKeypad = false;
            // A subset of the HWI keypads. SlimHWI, LargeHWI, EuropeanHWI, EuropeanBangOlufsen,
            // SeeTouchInternationalHWI and the phantom and custom HWI families are not accepted.
            switch (familyType)
            {
                case FamilyType.SeeTouchHWI:
                case FamilyType.ArchitraveHWI:
                case FamilyType.LargeButtonArchitraveHWI:
                case FamilyType.SignatureSeriesHWI:
                case FamilyType.SeeTouchBangOlufsen:
                    isKeypad = true;
                    break;
            }
            return isKeypad;
        }

        /// <summary>
        /// Determines if the family is a Grafik Eye or WPM device
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family is a Grafik Eye or WPM device</returns>
        public static bool IsGrxAndWpmDevice(this FamilyType familyType)
        {
            bool isGrAndWpm = false;
            // Only the HWI Grafik Eye and HWI wallbox power module families match.
            if (familyType == FamilyType.HWIGrafikEye || familyType == FamilyType.HWIWallboxPowerModule)
            {
                isGrAndWpm = true;
            }

            return isGrAndWpm;
        }

        /// <summary>
        /// Determines if the family supports engraving user customizable text fields
        /// </summary>
        /// <returns>True if engravings are supported</returns>
        public static bool IsFaceplateEngravingSupported(this FamilyType familyType)
        {
            // Inverted default: every family, including values not named anywhere in this class,
            // supports engraving except QSSlider.
            bool engraveSupported = true;
            if(familyType == FamilyType.QSSlider)
            {
                engraveSupported = false;
            }
            return engraveSupported;
        }

        /// <summary>
        /// Determines if the family has engraving fields below the button block.
        /// </summary>
        /// <returns>True if the family has engraving fields below the button block (Bundled engravings)</returns>
        public static bool IsFaceplateEngravingBelowButtonSupported(this FamilyType familyType)
        {
            bool isFaceplateEngravingSupported = false;
            // Architrave is the only non-HWI family here; the other three are HWI families.
            switch(familyType)
            {
                case FamilyType.Architrave:
                case FamilyType.ArchitraveHWI:
                case FamilyType.SlimHWI:
                case FamilyType.LargeHWI:
                    {
                        isFaceplateEngravingSupported = true;
                        break;
                    }
            }
            return isFaceplateEngravingSupported;
        }

        /// <summary>
        /// Determines if the family should be hidden from engraving reports.
        /// </summary>
        /// <returns>True if the family should be hidden from engraving reports</returns>
        public static bool IsHiddenInEngravingReport(this FamilyType familyType)
        {
            bool isHidden = false;
            // Five families are left out of engraving reports. Hybrid is among them even though
            // IsTargetCSDSeeTouchOrSignatureKeypad treats it as a keypad.
            if (familyType == FamilyType.PowerPack || 
                familyType == FamilyType.Interface ||
                familyType == FamilyType.Hybrid ||
                familyType == FamilyType.InterferenceFilter ||
                familyType == FamilyType.AlisseKeypad)
            {
                isHidden = true;
            }
            return isHidden;
        }

        /// <summary>
        /// Determines if auto-modeling is supported for the specified family type.
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if auto-modeling is supported for the familytype, false if not</returns>
        public static bool IsAutoModelSupported(this FamilyType familyType)
        {
            // Refuses any PowPack family and any value in the exclusion set, which is matched by
            // exact value. Worked cases: VivePowPack is refused through IsPowPack, PowerPack and
            // Maestro through the set, and ViveMaestro is allowed because the set does not contain
            // it.
            return !familyType.IsPowPack() && !autoModelUnsupportedTypes.Contains(familyType);
        }

        /// <summary>
        /// Determines if the family supports hiding the faceplate in the input
        /// </summary>
        /// <param name="familyType">FamilyType</param>
        /// <returns>True if the family supports hiding the faceplate in the input</returns>
        public static bool CanHideFaceplateForHWIDevice(this FamilyType familyType)
        {
            bool canHideFaceplate = false;
            // Six families can hide the faceplate. SeeTouchHWI, EuropeanHWI and
            // SeeTouchBangOlufsen are HWI keypads that cannot.
            switch (familyType)
            {
                case FamilyType.SignatureSeriesHWI:
                case FamilyType.ArchitraveHWI:
                case FamilyType.LargeButtonArchitraveHWI:
                case FamilyType.SlimHWI:
                case FamilyType.LargeHWI:
                case FamilyType.EuropeanBangOlufsen:
                    canHideFaceplate = true;
                    break;
            }
            return canHideFaceplate;
        }

        /// <summary>
        /// Determines if the family is a MyRoom device
        /// </summary>
        public static bool IsMyRoomDevice(this FamilyType familyType)
        {
            bool isMyRoomDevice = false;
            // Narrower than FamilyCategoryInfo.IsMyRoomDevice. Only these two family values count,
            // and myRoomControlUnit is not tested by the category-level check at all.
            if (familyType == FamilyType.DinRailModuleHospitality || familyType == FamilyType.myRoomControlUnit)
            {
                isMyRoomDevice = true;
            }

            return isMyRoomDevice;
        }
    }
}
