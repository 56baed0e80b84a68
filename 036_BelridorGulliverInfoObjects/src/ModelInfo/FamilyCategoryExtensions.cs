/*
 * Extension methods on FamilyCategoryInfo that pick a family category's default model and classify
 * the category as a MyRoom, Palladiom or VingCard device. The classifiers only compare the family,
 * category and group types. IsMyRoomDevice reuses IsMyRoomPalladiomThermostat, and it also accepts
 * every value that IsMyRoomPalladiomKeypad and IsMyRoomDPM accept. The channel check decides
 * whether the current user's sales channels may place a category or model from the toolbox. It
 * reads the logged-in user from UserManager and the product type from GulliverConfiguration, so
 * the same category can be allowed for one user or product and refused for another.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// FamilyCategoryInfo Extension Methods
    /// </summary>
    public static class FamilyCategoryExtensions
    {
        /// <summary>
        /// Get the default model for the FamilyCategory
        /// </summary>
        /// <param name="familyCategoryInfo">FamilyCategoryInfo</param>
        /// <returns>ModelInfo</returns>
        public static ModelInfo GetDefaultModel(this FamilyCategoryInfo familyCategoryInfo)
        {
            // Stays null until a branch picks a model. QSSlider families bypass the obsolete
            // filter entirely and take a fixed position instead.
            ModelInfo model = null;

            if (familyCategoryInfo.FamilyType == FamilyType.QSSlider)
            {
                // Takes the entry at index 7 by position, whether or not that model is obsolete.
                // ModelInfos must hold at least eight entries for this family type.
                model = familyCategoryInfo.ModelInfos[7];
            }
            else
            {
                // Find the default non-obsolete model for the family category.
                foreach (ModelInfo modelInfo in familyCategoryInfo.ModelInfos)
                {
                    // The first non-obsolete model in list order wins. For example, [A obsolete,
                    // B, C] gives B.
                    if (!modelInfo.IsObsolete)
                    {
                        model = modelInfo;
                        break;
                    }
                }

                // if original not found, use first model
                if (model == null && familyCategoryInfo.ModelInfos.Count > 0)
                {
                    // Reached when every entry in ModelInfos is obsolete. For example, [A
                    // obsolete, C obsolete] gives A, so an obsolete model can still be returned.
                    model = familyCategoryInfo.ModelInfos[0];
                }
                // if still not found, use obsolete model.
                else if (model == null)
                {
                    // Reached only when ModelInfos is empty. It falls back to the first entry of
                    // AllModelInfos, which must then be non-empty.
                    model = familyCategoryInfo.AllModelInfos[0];
                }
            }
            return model;
        }

        /// <summary>
        /// Determines if the FamilyCategoryInfo is for a MyRoom Logic device.
        /// </summary>
        public static bool IsMyRoomDevice(this FamilyCategoryInfo familyCategoryInfo)
        {           
            // True when any one test matches. It accepts the Pico wired family, the doorbell,
            // VingCard and fan-coil categories, every group that IsMyRoomPalladiomKeypad and
            // IsMyRoomDPM accept, and the Palladiom thermostat category. The VingCard test here
            // ignores the family type, unlike IsVingCardRoomControl.
            return (familyCategoryInfo.FamilyType == FamilyType.DinRailModuleHospitality || familyCategoryInfo.FamilyType == FamilyType.PicoWired
                        || familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.DoorbellQSM || familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.VingCardRoomControl
                        || familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.FanCoilUnitController
                        || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomFeedThrough || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomLV16
                        || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomPalladiom || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomPalladiomSquare
                        || familyCategoryInfo.IsMyRoomPalladiomThermostat());
        }

        /// <summary>
        /// Determines if the FamilyCategoryInfo is for a MyRoom Palladiom Thermostat.
        /// </summary>
        public static bool IsMyRoomPalladiomThermostat(this FamilyCategoryInfo familyCategoryInfo)
        {
            return (familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.PalladiomThermostat);
        }

        /// <summary>
        /// Determines if the FamilyCategoryInfo is for a MyRoom Palladiom.
        /// </summary>
        public static bool IsMyRoomPalladiomKeypad(this FamilyCategoryInfo familyCategoryInfo)
        {
            // Covers the round and square MyRoom Palladiom groups. The thermostat is a category,
            // so it is checked separately by IsMyRoomPalladiomThermostat.
            return (familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomPalladiom || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomPalladiomSquare);
        }

        /// <summary>
        /// Determines if the FamilyCategoryInfo is for a MyRoom DPM.
        /// </summary>
        public static bool IsMyRoomDPM(this FamilyCategoryInfo familyCategoryInfo)
        {
            // A subset of IsMyRoomDevice: the hospitality DIN rail family plus the feed-through
            // and LV16 MyRoom groups.
            return (familyCategoryInfo.FamilyType == FamilyType.DinRailModuleHospitality || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomFeedThrough
                        || familyCategoryInfo.FamilyGroupType == FamilyGroupType.MyRoomLV16);
        }

        /// <summary>
        /// Determines if the FamilyCategoryInfo is for a Quantum Palladiom.
        /// </summary>
        public static bool IsQuantumPalladiomKeypad(this FamilyCategoryInfo familyCategoryInfo)
        {
            // The Quantum counterpart of IsMyRoomPalladiomKeypad. These two groups are not part of
            // IsMyRoomDevice.
            return (familyCategoryInfo.FamilyGroupType == FamilyGroupType.QuantumPalladiom || familyCategoryInfo.FamilyGroupType == FamilyGroupType.QuantumPalladiomSquare);
        }

        /// <summary>
		/// Determines if the FamilyCategoryInfo is in the Vingcard Room Control group.
        /// </summary>
        public static bool IsVingCardRoomControl(this FamilyCategoryInfo familyCategoryInfo)
        {
            // Both conditions must hold. The VingCardRoomControl category under any family other
            // than Processor returns false here, while IsMyRoomDevice accepts it regardless of
            // family.
            return (familyCategoryInfo.FamilyType == FamilyType.Processor && familyCategoryInfo.FamilyCategoryType == FamilyCategoryType.VingCardRoomControl);
        }

        /// <summary>
        ///  A method to check whether a familycategoryinfo is allowed to be selected in toolbox based on the selected type of user channel for the user. 
        /// </summary>
        public static bool IsFamilyCategoryInfoAllowedForUserChannel(this FamilyCategoryInfo familyCategoryInfo, ModelInfo modelInfo = null)
        {
            // Defaults to allowed. It is narrowed only when the user still has at least one
            // channel bit after the masking below.
            bool isAllowed = true;
            // Working copy of the user's channel flags. Bits are only ever cleared from it, never
            // added.
            ChannelTypes currentUserchannelType = UserManager.Instance.GetCurrentUser().ChannelTypes;
            if (!currentUserchannelType.IsOnlyLSIChannel())
            {
                //If it is LSI Channel, not only LSI Channel, remove the current LSI channel from the Current user channel
                currentUserchannelType &= (~ChannelTypes.RA3);
            }
            // Reads the user's flags afresh rather than the masked copy, so clearing RA3 above
            // does not influence this test.
            if (UserManager.Instance.GetCurrentUser().ChannelTypes.HasRA2ChannelAccess())
            {
                //If it is RA2 user channel, remove from the list of the device supported channels
                if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                {
                    // On a RadioRa3 product the RS3LSI bit is cleared; on every other product the
                    // RA2 bit is cleared instead.
                    currentUserchannelType &= ~ChannelTypes.RS3LSI;
                }
                else
                {
                    currentUserchannelType &= ~ChannelTypes.RA2All;
                }
            }

            // If masking leaves no channel, nothing is checked and the item stays allowed. For
            // example, a user whose only flag is RA2, with HasRA2ChannelAccess true on a
            // non-RadioRa3 product, ends at None and may place anything.
            if (currentUserchannelType != ChannelTypes.None)
            {
                if (modelInfo != null)
                {
                    // A supplied model's own toolbox platforms take precedence over the family
                    // category's. One shared channel bit is enough: a model supporting RA3 is
                    // allowed for a user left with RA3 plus other bits.
                    isAllowed = (modelInfo.ToolboxPlatformTypes.GetSupportedChannelTypes() & currentUserchannelType) != ChannelTypes.None;
                }
                else
                {
                    // Used when no model is passed, so the whole family category is judged by its
                    // own platform channels.
                    isAllowed = (familyCategoryInfo.ToolboxPlatformTypes.GetSupportedChannelTypes() & currentUserchannelType) != ChannelTypes.None;
                }
            }

            return isAllowed;
        }
    }
}
