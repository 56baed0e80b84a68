/*
 * Answers yes-or-no and ranking questions about shade communication types and shade group types.
 * It also holds the fixed trio of model, shade type and communication type for one shade. Channel
 * access is the only check that reaches beyond the enum values. It reads a ChannelAttribute from
 * the enum member by reflection, may widen it through a feature flag, and compares it with the
 * current user's channels. The processing-engine product skips that comparison and allows every
 * type.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ShadeCommunicationTypeExtenstionMethods
    {
        /// <summary>
        /// Returns the channels named by the ChannelAttribute on the enum member. It returns None
        /// when the member has no such attribute. It also returns None when the value is not a
        /// named member, because ToString then gives a number and GetMember finds nothing.
        /// </summary>
        private static ChannelTypes GetSupportedChannelTypes(this ShadeCommunicationType shadeCommunicationType)
        {
            ChannelTypes channelTypes = ChannelTypes.None;
            System.Reflection.MemberInfo[] memInfo = shadeCommunicationType.GetType().GetMember(shadeCommunicationType.ToString());
            if ((memInfo != null) && (memInfo.Length > 0))
            {
                Gulliver.Infrastructure.ChannelAttribute channelAttribute = System.Attribute.GetCustomAttribute(
                    memInfo[0], typeof(Gulliver.Infrastructure.ChannelAttribute)) as Gulliver.Infrastructure.ChannelAttribute;
                if (channelAttribute != null)
                {
                    channelTypes = channelAttribute.ChannelTypes;
                }
            }
            // RF gains the Eclipse channel on top of its attribute only while the feature flag is
            // on; no other type gets it here.
            if (shadeCommunicationType == ShadeCommunicationType.RF && FeatureFlagServiceProvider.FeatureFlagType.HOTFIX_62_HORIZON_DYNAMIC_RETINA_RF.IsFeatureFlagEnabled())
            {
                channelTypes |= ChannelTypes.Eclipse;
            }
            return channelTypes;
        }

        public static bool IsAccessibleInUserChannel(this ShadeCommunicationType shadeCommunicationType)
        {
            bool isAccessible = true;
            // For the processing-engine product the user's channels are never read, so every type
            // stays accessible.
            if (Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType != Gulliver.Infrastructure.Configuration.ProductType.PCPROCESSINGENGINE)
            {
                ChannelTypes userChannelType = UserManager.Instance.GetCurrentUser().ChannelTypes;
                // A user with no channels sees nothing. A type whose supported set is None is open
                // to any user who has at least one channel. Otherwise the two sets must overlap:
                // supported Eclipse plus another flag, with a user holding Eclipse, gives true.
                isAccessible = userChannelType != ChannelTypes.None && (shadeCommunicationType.GetSupportedChannelTypes() == ChannelTypes.None
                            || (shadeCommunicationType.GetSupportedChannelTypes() & userChannelType) != ChannelTypes.None);
            }
            return isAccessible;
        }

        public static bool IsMotorizedShade(this ShadeCommunicationType shadeCommunicationType)
        {
            bool isMotorized = false;
            // Only RF, Qed and QedLv count as motorized, so Wired is not motorized here even
            // though it needs a power supply.
            if (shadeCommunicationType == ShadeCommunicationType.RF || shadeCommunicationType == ShadeCommunicationType.Qed || shadeCommunicationType == ShadeCommunicationType.QedLv)
            {
                isMotorized = true;
            }
            return isMotorized;
        }

        public static bool IsManualShade(this ShadeCommunicationType shadeCommunicationType)
        {
            bool isManual = false;
            if (shadeCommunicationType == ShadeCommunicationType.Manual)
            {
                isManual = true;
            }
            return isManual;
        }

        public static bool DoesRequirePowerSupply(this ShadeCommunicationType shadeCommunicationType)
        {
            // Every type needs a power supply except RF and Manual. So motorized RF needs none,
            // while motorized Qed and QedLv do.
            bool doesRequirePowerSupply = true;
            if (shadeCommunicationType == ShadeCommunicationType.RF || shadeCommunicationType == ShadeCommunicationType.Manual)
            {
                doesRequirePowerSupply = false;
            }
            return doesRequirePowerSupply;
        }
    }
    public static class ShadeGroupTypeExtensionMethods
    {
        /// <summary>
        /// Wireless gives 1, ContractRoller gives 2, and every other group, Unknown included, gives
        /// 0.
        /// </summary>
        public static uint GetPriority(this ShadeGroupType shadeGroupType)
        {
            uint priority = 0;
            if (shadeGroupType == ShadeGroupType.Wireless)
            {
                priority = 1;
            }
            else if (shadeGroupType == ShadeGroupType.ContractRoller)
            {
                priority = 2;
            }

            return priority;
        }

        public static bool IsTopTreatmentSupported(this ShadeGroupType shadeGroupType)
        {
            bool isTopTreatmentSupported = true;
            // Only Basenji and Zebu lack top-treatment support; every other group is reported as
            // supported.
            if (shadeGroupType == ShadeGroupType.Basenji || shadeGroupType == ShadeGroupType.Zebu)
            {
                isTopTreatmentSupported = false;
            }
            return isTopTreatmentSupported;
        }
    }

    /// <summary>
    /// Holds one shade's model info, shade type and communication type. The fields are set only by
    /// the constructor and are exposed read-only.
    /// </summary>
    public class ShadeInfo
    {
        #region Member Variables
        //Called modelInfo and not shadeEnclosureModelInfo, since the 
        //shades now touch the walls. There is simply no shade enclosure.
        private ModelInfo modelInfo;

        private ShadeType shadeType;

        private ShadeCommunicationType shadeCommunicationType;
        #endregion Member Variables

        #region Constructors
        public ShadeInfo(ModelInfo modelInfo,
                          ShadeType shadeType,
                            ShadeCommunicationType shadeCommunicationType)
        {
            this.modelInfo = modelInfo;
            this.shadeType = shadeType;
            this.shadeCommunicationType = shadeCommunicationType;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Exposes the modelInfo field under the enclosure name.
        /// </summary>
        public ModelInfo ShadeEnclosureModelInfo
        {
            get { return this.modelInfo; }
        }

        public ShadeType ShadeType
        {
            get { return this.shadeType; }
        }

        public ShadeCommunicationType ShadeCommunicationType
        {
            get { return this.shadeCommunicationType; }
        }

        #endregion Properties
    }
}
