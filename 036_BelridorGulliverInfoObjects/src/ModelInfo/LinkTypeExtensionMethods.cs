/*
 * Classifies LinkType enum values for the rest of the tool. Most extension methods answer one
 * yes-or-no question, such as wireless or wired, ballast or DALI, or whether a feature applies, by
 * testing the link type against a fixed set of members. Others map a link type to a related value:
 * a LinkConnection, a Feature, a converted LinkType, or compatible LoadType values. Many
 * predicates are built from others, so changing one set, such as IsProcessorQSLinkType or
 * IsMyRoomLink, also changes every method that calls it. Two methods read attributes on enum
 * members through reflection, and two read the global product type from
 * GulliverConfiguration.Instance, so their answers depend on configuration at call time. Nothing
 * here is cached or mutated.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Extension methods to retrieve Link Type values.
    /// </summary>
    public static class LinkTypeExtensionMethods
    {
        /// <summary>
        /// Gets a Value indicating whether the selected link type is Radio link.
        /// </summary>
        public static bool IsRFLink(this LinkType linkType)
        {
            // Starts false, so any member not listed below, including newly added enum values,
            // counts as not radio. The six members here also define IsCcaLinkConnection, which is
            // this set without Pegasus. IsPegasusOrCCALinkType adds Pegasus back, so it returns
            // true for exactly these six. IsCCALink, by contrast, accepts only HomeWorksQuantum.
            bool isRFType = false;
            switch (linkType)
            {
                case LinkType.RadioRA2:
                case LinkType.HomeWorksQuantum:
                case LinkType.MyRoomRF:
                case LinkType.MDURF:
                case LinkType.GCURF:
                case LinkType.Pegasus:
                    isRFType = true;
                    break;
            }
            return isRFType;
        }

        /// <summary>
        /// To check given link type is valid for ccaLinkConnection.
        /// </summary>
        public static bool IsCcaLinkConnection(this LinkType linkType) => linkType != LinkType.Pegasus && linkType.IsRFLink();

        /// <summary>
        /// To check given link type is a DMX type link.
        /// </summary>
        public static bool IsDMXLink(this LinkType linkType) => linkType == LinkType.DMXInput || linkType == LinkType.DMXOutput;

        /// <summary>
        /// Gets a Value indicating whether the selected link type applicable for switch legs changing limit.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        /// <returns></returns>
        public static bool IsSwitchLegLimitValid(this LinkType linkType) => linkType.IsProcessorQSLinkType() || linkType == LinkType.StandAloneQS || linkType.IsMyRoomPrimeOrPlusLink() || linkType == LinkType.Pegasus;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is Homeworks Quantum Radio Link.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsHWQSRFLink(this LinkType linkType)
        {
            // Same shape as IsRFLink but without RadioRA2 and MyRoomRF, so MyRoomRF is an RF link
            // yet returns false here. The two lists are kept separately, so adding a member here
            // does not add it to IsRFLink.
            bool isRFType = false;
            switch (linkType)
            {
                case LinkType.HomeWorksQuantum:
                case LinkType.MDURF:
                case LinkType.GCURF:
                case LinkType.Pegasus:
                    isRFType = true;
                    break;
            }
            return isRFType;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is MyRoom RF.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsMyRoomRFLink(this LinkType linkType) => linkType == LinkType.MyRoomRF;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is Homeworks Quantum QS Link.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsHWQSQSLink(this LinkType linkType)
        {
            // The wired counterpart of IsHWQSRFLink. IsProcessorQSLinkType adds QS to these three
            // members. That set in turn feeds IsQSLinkType, IsSwitchLegLimitValid, IsWired,
            // IsDeviceAssignmentSupported, IsBACNetSupported and others, so a member added here
            // spreads to all of them.
            bool isQSType = false;
            switch (linkType)
            {
                case LinkType.HomeworksQS:
                case LinkType.MDUQS:
                case LinkType.GCUQS:
                    isQSType = true;
                    break;
            }
            return isQSType;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is Digital Ballast or DALI.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsLinkTypeBallast(this LinkType linkType) => linkType.IsEcoOrDaliLink() || linkType == LinkType.DaliSimplyWhite;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is Digital Ballast.
        /// </summary>
        public static bool IsEcoOrDaliLink(this LinkType linkType)
        {
            // Returns true straight from the switch for the three listed members; every other
            // value falls through to the HomeWorksDigitalLink test. IsLinkTypeBallast adds
            // DaliSimplyWhite on top of this set. IsDaliLink, by contrast, includes
            // DaliSimplyWhite but excludes DigitalBallast and HomeWorksDigitalLink.
            switch (linkType)
            {
                case LinkType.DigitalBallast:
                case LinkType.Dali:
                case LinkType.DALICCTOnly:
                    return true;
            }

            return linkType == LinkType.HomeWorksDigitalLink;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is Dali.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsDaliLink(this LinkType linkType) => linkType == LinkType.DaliSimplyWhite || linkType == LinkType.Dali || linkType == LinkType.DALICCTOnly;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is PowerPanel.
        /// </summary>
        public static bool IsPowerPanelLink(this LinkType linkType) => linkType == LinkType.PowerPanel || linkType == LinkType.MyRoomPowerPanel;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is Tap Type supported type.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsTTapSupported(this LinkType linkType) => linkType == LinkType.StandAloneQS || linkType == LinkType.QS || linkType == LinkType.PRGQS || linkType == LinkType.myRoomPlusQS || linkType == LinkType.HomeworksQS;

        /// <summary>
        /// Gets the linkconnection type for the selected linktype.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static LinkConnection GetLinkConnectionType(this LinkType linkType)
        {
            // Maps each listed link type to exactly one LinkConnection. Several names differ
            // between the two enums: DigitalBallast gives LinkConnection.Eco, HomeWorksQuantum
            // gives LinkConnection.RF, and Pegasus gives LinkConnection.ClearConnectTypeX.
            switch (linkType)
            {
                case LinkType.StandAloneQS:
                    return LinkConnection.StandAloneQS;
                case LinkType.QS:
                    return LinkConnection.QS;
                case LinkType.HomeworksQS:
                    return LinkConnection.HWQS;
                case LinkType.myRoomPlusQS:
                    return LinkConnection.MyRoomPlus;
                case LinkType.PRGQS:
                    return LinkConnection.PRGQS;
                case LinkType.Thermostat:
                    return LinkConnection.Thermostat;
                case LinkType.Dbi:
                    return LinkConnection.DBI;
                case LinkType.HomeWorksDigitalLink:
                    return LinkConnection.HomeWorksDigital;
                case LinkType.DigitalBallast:
                    return LinkConnection.Eco;
                case LinkType.Dali:
                    return LinkConnection.Dali;
                case LinkType.DALICCTOnly:
                    return LinkConnection.DaliCCT;
                case LinkType.DaliSimplyWhite:
                    return LinkConnection.DaliSimplyWhite;
                case LinkType.PowerPanel:
                    return LinkConnection.PowerPanel;
                case LinkType.WiredDimmer:
                    return LinkConnection.WiredDimmer;
                case LinkType.MODBUS:
                    return LinkConnection.MODBUS;
                case LinkType.HomeWorksQuantum:
                    return LinkConnection.RF;
                case LinkType.MyRoomRF:
                    return LinkConnection.MyRoomRF;
                case LinkType.EnergiTriPakRF:
                    return LinkConnection.ETPRF;
                case LinkType.ESNWirelessSetUp:
                    return LinkConnection.ESNWirelessSetup;
                case LinkType.MyRoomPowerPanel:
                    return LinkConnection.MyRoomPowerPanel;
                case LinkType.LimelightRF:
                    return LinkConnection.Limelight;
                case LinkType.OblaniaNet:
                    return LinkConnection.OblaniaNet;
                case LinkType.Pegasus:
                    return LinkConnection.ClearConnectTypeX;
                // Any member not listed gives null, so callers must handle a null result even for
                // link types that other methods here accept. This includes RadioRA2, MDURF, GCURF,
                // MDUQS, GCUQS, the DMX links and MoreSimple.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Checks the given link is applicable for zone assignment.
        /// </summary>
        /// <param name="linkType">Link type enum value</param>
        public static bool IsApplicableForZoneAssignment(this LinkType linkType)
        {
            // Defaults to true, so only ESNWirelessSetUp and MODBUS are excluded. Any new enum
            // member is allowed zone assignment unless it is added to this check.
            bool applicable = true;
            if (linkType == LinkType.ESNWirelessSetUp ||
                linkType == LinkType.MODBUS)
            {
                applicable = false;
            }

            return applicable;
        }

        /// <summary>
        /// Gets support channel type for the link type
        /// </summary>
        /// <typeparam name="T">Link type</typeparam>
        /// <param name="linkType">Channel Types supported by link type</param>
        public static ChannelTypes GetSupportedChannelTypes<T>(this T linkType)
        {
            // Generic, so it accepts any value, not only LinkType. The result is NONE for null,
            // for a value with no matching named member, and for a member that carries no
            // ChannelAttribute.
            ChannelTypes type = ChannelTypes.NONE;
            if (linkType != null)
            {
                // Using reflection
                MemberInfo[] mInfo = linkType.GetType().GetMember(linkType.ToString());
                // For a defined enum value, ToString gives the member name, so GetMember finds its
                // field. An undefined numeric value stringifies as digits, GetMember returns an
                // empty array, and the result stays NONE. Only the first matching member is
                // inspected.
                if (mInfo != null && mInfo.Length > 0)
                {
                    // Expects at most one ChannelAttribute per member, because GetCustomAttribute
                    // throws when it finds more than one. The as-cast leaves attribute null when
                    // there is none.
                    ChannelAttribute attribute = System.Attribute.GetCustomAttribute(mInfo[0], typeof(ChannelAttribute)) as ChannelAttribute;
                    if (attribute != null)
                    {
                        type = attribute.ChannelTypes;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Checks the given link is applicable for zone limit.
        /// </summary>
        /// <param name="linkType">Link type enum value</param>
        public static bool IsApplicableForZoneLimit(this LinkType linkType)
        {
            // Defaults to true. Only the five link types listed below are exempt from the zone
            // limit; every other value, including unknown ones, is treated as limited.
            bool applicable = true;
            switch (linkType)
            {
                case LinkType.MODBUS:
                case LinkType.EnergiTriPakRF:
                case LinkType.LimelightRF:
                case LinkType.Pegasus:
                case LinkType.OblaniaNet:
                    applicable = false;
                    break;
            }

            return applicable;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is applicable for Verify Devices
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsApplicableForVerifyDevices(this LinkType linkType)
        {
            // Defaults to false. Only the listed link types, plus HwqsPowerPanel under one
            // condition, offer device verification.
            bool result = false;
            switch (linkType)
            {
                case LinkType.QS:
                case LinkType.HomeWorksQuantum:
                case LinkType.H48:
                case LinkType.HWI:
                case LinkType.GRX:
                case LinkType.myRoomPlusQS:
                case LinkType.HomeworksQS:
                case LinkType.Thermostat:
                case LinkType.MyRoomRF:
                case LinkType.MDUQS:
                case LinkType.MDURF:
                case LinkType.GCUQS:
                case LinkType.GCURF:
                    result = true;
                    break;
                // HwqsPowerPanel is the only case decided by configuration. It is verifiable only
                // while the global product type passes IsQuantumResiOrRadioRa3, so an answer
                // obtained under one product type does not hold under another.
                case LinkType.HwqsPowerPanel:
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        result = true;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is applicable for Verify Ballasts
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsApplicableForVerifyBallasts(this LinkType linkType)
        {
            // Only Dali, DALICCTOnly and DMXOutput qualify. DaliSimplyWhite, DigitalBallast and
            // HomeWorksDigitalLink count as ballast links in IsLinkTypeBallast but return false
            // here.
            bool result = false;
            if (linkType == LinkType.Dali ||
                linkType == LinkType.DALICCTOnly ||
                linkType == LinkType.DMXOutput)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is applicable for Device Firmware Upgrade.
        /// </summary>
        public static bool IsApplicableForDeviceFirmwareUpgrade(this LinkType linkType)
        {
            // Defaults to false. The list overlaps IsApplicableForVerifyDevices but differs from
            // it. PowerPanel, Dbi and MyRoomPowerPanel can be upgraded here but are not verifiable
            // there. H48, GRX and Thermostat are verifiable there but cannot be upgraded here.
            bool applicable = false;
            switch (linkType)
            {
                case LinkType.PowerPanel:
                case LinkType.Dbi:
                case LinkType.QS:
                case LinkType.HomeWorksQuantum:
                case LinkType.HWI:
                case LinkType.myRoomPlusQS:
                case LinkType.HomeworksQS:
                case LinkType.MyRoomPowerPanel:
                case LinkType.MyRoomRF:
                case LinkType.MDUQS:
                case LinkType.MDURF:
                case LinkType.GCUQS:
                case LinkType.GCURF:
                    applicable = true;
                    break;
            }

            return applicable;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type supports power assignment.
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool SupportsPowerAssignment(this LinkType linkType) => linkType == LinkType.StandAloneQS || linkType == LinkType.QS || linkType == LinkType.HomeworksQS ||
                   linkType == LinkType.GCUQS || linkType == LinkType.MDUQS || linkType == LinkType.PRGQS || linkType == LinkType.myRoomPlusQS;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is can physically connect with other devices.
        /// </summary>
        public static bool IsOwnerLess(this LinkType linkType) => linkType == LinkType.StandAloneQS || linkType == LinkType.PRGQS;

        /// <summary>
        /// Gets a Value indicating whether the selected link type supports As-Built possibility.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsAsBuiltSupportedLink(this LinkType linkType)
        {
            // Returns true from the switch for the five listed members and false for everything
            // else. StandAloneQS and PRGQS are also the only two members that IsOwnerLess accepts.
            switch (linkType)
            {
                case LinkType.StandAloneQS:
                case LinkType.PRGQS:
                case LinkType.EnergiTriPakRF:
                case LinkType.LimelightRF:
                case LinkType.OblaniaNet:

                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link type is any of quantum type.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsQSLinkType(this LinkType linkType) => linkType == LinkType.StandAloneQS || linkType.IsProcessorQSLinkType();

        /// <summary>
        /// Gets a Value indicating whether the selected link type is any of processor type.
        /// </summary>
        public static bool IsProcessorLink(this LinkType linkType) => (linkType == LinkType.myRoomPlusQS) || (linkType == LinkType.PowerPanel) || (linkType == LinkType.MyRoomPowerPanel) ||
                     (linkType == LinkType.Thermostat) || (linkType.IsProcessorQSLinkType()) || (linkType == LinkType.MyRoomRF) || (linkType == LinkType.EnergiTriPakRF) || (linkType == LinkType.LimelightRF) || linkType == LinkType.Pegasus || linkType == LinkType.OblaniaNet;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is any of homeworks Athena processor type.
        /// </summary>
        /// <param name="linkType">Link Type enum value</param>
        public static bool IsHomeWorksAthenaProcessorLink(this LinkType linkType)
        {
            // Widens IsProcessorLink by HomeWorksQuantum. IsProcessorLink already covers
            // myRoomPlusQS, PowerPanel, MyRoomPowerPanel, Thermostat, the IsProcessorQSLinkType
            // set, MyRoomRF, EnergiTriPakRF, LimelightRF, Pegasus and OblaniaNet.
            // IsCanvasConnectionSupported combines this set with IsOwnerLess, MODBUS and
            // WiredDimmer.
            return linkType.IsProcessorLink() || linkType == LinkType.HomeWorksQuantum;
        }

        /// <summary>
        /// Gets a Value indicating whether the selected link is Pegasus or Oblania.
        /// </summary>
        public static bool IsPegasusOrOblania(this LinkType linkType) => (linkType == LinkType.Pegasus || linkType == LinkType.OblaniaNet);

        /// <summary>
        /// To check given link type is a Pegasus or CCA link type.
        /// </summary>
        public static bool IsPegasusOrCCALinkType(this LinkType linkType) => (linkType.IsPegasus()) || (linkType.IsCcaLinkConnection());

        /// <summary>Gets a Value indicating whether the selected link is Pegasus.</summary>
        public static bool IsPegasus(this LinkType linkType) => linkType == LinkType.Pegasus;

        /// <summary>Gets a Value indicating whether the selected link is a GreenPhy (ElevateQ) link.</summary>
        public static bool IsGreenPhy(this LinkType linkType) => linkType == LinkType.GreenPhy;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is any of myroom Prime type.
        /// </summary>
        public static bool IsMyRoomPrimeOrPlusLink(this LinkType linkType) => linkType == LinkType.PRGQS || linkType == LinkType.myRoomPlusQS;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is any of myroom processor type.
        /// </summary>
        public static bool IsMyRoomLink(this LinkType linkType) => linkType == LinkType.PRGQS || linkType == LinkType.myRoomPlusQS || linkType == LinkType.Thermostat ||
                     linkType == LinkType.MyRoomRF || linkType == LinkType.MyRoomPowerPanel;

        /// <summary>
        /// Gets the autoassignment off for the selected link type.
        /// </summary>
        /// <param name="linkType">LinkType enum value </param>
        public static bool SetAutoAssignmentOff(this LinkType linkType)
        {
            // Reports rather than changes anything: it returns true for link types whose
            // auto-assignment is to be off and alters no state. Unlisted values give false.
            bool result = false;
            switch (linkType)
            {
                case LinkType.PowerPanel:
                case LinkType.QS:
                case LinkType.PRGQS:
                case LinkType.myRoomPlusQS:
                case LinkType.EnergiTriPakRF:
                case LinkType.MyRoomPowerPanel:
                case LinkType.MyRoomRF:
                case LinkType.LimelightRF:
                case LinkType.OblaniaNet:
                case LinkType.Pegasus:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether the selected link type can support device assignment.
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool IsDeviceAssignmentSupported(this LinkType linkType)
        {
            // A union of sets: StandAloneQS, the IsProcessorQSLinkType set, PowerPanel, the
            // IsMyRoomLink set (PRGQS, myRoomPlusQS, Thermostat, MyRoomRF, MyRoomPowerPanel), both
            // DMX links, EnergiTriPakRF, LimelightRF, Pegasus and OblaniaNet. Editing IsMyRoomLink
            // or IsProcessorQSLinkType changes this result too.
            return linkType == LinkType.StandAloneQS || linkType.IsProcessorQSLinkType() || linkType == LinkType.PowerPanel || linkType.IsMyRoomLink() ||
                   linkType == LinkType.DMXInput || linkType == LinkType.DMXOutput || linkType == LinkType.EnergiTriPakRF || linkType == LinkType.LimelightRF ||
                   linkType == LinkType.Pegasus || linkType == LinkType.OblaniaNet;
        }

        /// <summary>
        /// Gets a value indicating the feature to be activated for unlocking the Link
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static Feature FeatureToActivateForUnlockingLink(this LinkType linkType)
        {
            // Starts null and stays null for every link type other than HWI, H48 and GRX, so
            // callers must handle a null Feature. H48 maps to Feature.H48Q96, not to a member with
            // the same name.
            Feature featureRequired = null;
            switch (linkType)
            {
                case LinkType.HWI:
                    featureRequired = Feature.HWI;
                    break;
                case LinkType.H48:
                    featureRequired = Feature.H48Q96;
                    break;
                case LinkType.GRX:
                    featureRequired = Feature.GRX;
                    break;
            }

            return featureRequired;
        }

        /// <summary>
        /// To check given link type is a processor link type (OR) processor type (1)
        /// </summary>
        public static bool IsMyRoomOrQSLink(this LinkType linkType) => linkType == LinkType.StandAloneQS || linkType.IsProcessorQSLinkType() ||
                     linkType == LinkType.PRGQS || linkType == LinkType.myRoomPlusQS || linkType == LinkType.MyRoomRF;

        /// <summary>
        /// Gets a value indicating whether the selected link type is any one of HWQS,QS or Standalone.
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool IsProcessorQSLinkType(this LinkType linkType) => linkType == LinkType.QS || linkType.IsHWQSQSLink();

        /// <summary>
        /// Gets a value indicating whether the selected link type is any one of QS or MPRG.
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool IsQSOrMyRoomPlusQSLink(this LinkType linkType) => linkType.IsProcessorQSLinkType() || linkType == LinkType.myRoomPlusQS;

        /// <summary>
        /// Gets a value indicating whether the selected link type support Canvas connection
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool IsCanvasConnectionSupported(this LinkType linkType) => linkType.IsOwnerLess() ||
                                                                                linkType.IsHomeWorksAthenaProcessorLink() ||
                                                                                linkType == LinkType.MODBUS ||
                                                                                linkType == LinkType.WiredDimmer;

        /// <summary>
        /// Gets a value indicating whether the selected link type support Diagnostics tab
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool IsApplicableForDiagnostics(this LinkType linkType) => linkType.IsQSOrMyRoomPlusQSLink() || linkType == LinkType.DMXOutput || linkType == LinkType.Dbi;

        /// <summary>
        /// Provides whether Link Splitting/Pegasus is supported
        /// </summary>
        /// <param name="linkType">LinkType enum value</param>
        public static bool IsLinkSplittingSupported(this LinkType linkType)
        {
            // Defaults to false. The two groups use different product checks. StandAloneQS and QS
            // accept any product that passes IsQuantumOrStandAloneOrMyRoomProduct.
            bool result = false;
            switch (linkType)
            {
                case LinkType.StandAloneQS:
                case LinkType.QS:
                    result = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();
                    break;
                case LinkType.Pegasus:
                case LinkType.MoreSimple:
                    // An exact equality test. Every other product, including those the QS branch
                    // above accepts, gives false for Pegasus and MoreSimple.
                    result = GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a link type which is compatiable with the input parameters.
        /// </summary>
        /// <param name="sourceLinkType">Linktype of one device</param>
        /// <param name="destinationLinkType">Linktype of another device</param>
        public static LinkType? GetCompatibleLinkType(this LinkType sourceLinkType, LinkType destinationLinkType)
        {
            // Order matters. Only a PRGQS source paired with a StandAloneQS destination resolves,
            // and it resolves to PRGQS. The reversed pair, two identical types and every other
            // pair fall through.
            if (sourceLinkType == LinkType.PRGQS && destinationLinkType == LinkType.StandAloneQS)
            {
                return LinkType.PRGQS;
            }

            // For the nullable LinkType? the default is null, not the enum's zero value, so "no
            // compatible type" stays distinguishable from every real member.
            return default;
        }

        /// <summary>
        /// Gets convertable linktype for the given linktype.
        /// </summary>
        public static LinkType GetConvertableLinkType(this LinkType linkType)
        {
            // Thermostat becomes myRoomPlusQS, and both power panel links become QS; everything
            // else maps to itself. Because both targets map to themselves, applying the conversion
            // twice gives the same result as applying it once.
            LinkType convertedLinkType;
            switch (linkType)
            {
                case LinkType.Thermostat:
                    convertedLinkType = LinkType.myRoomPlusQS;
                    break;
                case LinkType.PowerPanel:
                case LinkType.MyRoomPowerPanel:
                    convertedLinkType = LinkType.QS;
                    break;
                default:
                    convertedLinkType = linkType;
                    break;
            }

            return convertedLinkType;
        }

        /// <summary>
        /// Gets a value indicating whether that link supports only connection/device addition using connection owner.
        /// </summary>
        public static bool SupportConnectionWithConnectionOwnerOnly(this LinkType linkType)
        {
            // Defaults to false. Only HomeWorksQuantum, ESNWirelessSetUp, EnergiTriPakRF and
            // MyRoomRF restrict additions to the connection owner. All four are also wireless in
            // IsWirelessLinkConnection, but LimelightRF, OblaniaNet and Pegasus are wireless without
            // this restriction.
            var result = false;
            switch (linkType)
            {
                case LinkType.HomeWorksQuantum:
                case LinkType.ESNWirelessSetUp:
                case LinkType.EnergiTriPakRF:
                case LinkType.MyRoomRF:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether the link supports assigning link color association, depending upon the presence of the plugin.
        /// </summary>
        /// <param name="linkType">Link type enum value</param>
        /// <returns>indicates whether the link supports link color association</returns>
        public static bool SupportsGraphicalLinkColorAssociation(this LinkType linkType) => linkType.IsLinkTypeBallast()
                                                                                            || linkType == LinkType.LimelightRF
                                                                                            || linkType == LinkType.OblaniaNet
                                                                                            || linkType == LinkType.Pegasus;

        /// <summary>
        /// To check the given link type is a wireless connection or not.
        /// </summary>
        public static bool IsWirelessLinkConnection(this LinkType linkType)
        {
            // A separate list from IsRFLink. It adds ESNWirelessSetUp, EnergiTriPakRF, LimelightRF
            // and OblaniaNet, and it leaves out RadioRA2, MDURF and GCURF, so the two predicates
            // give different answers for those members.
            bool result = false;
            switch (linkType)
            {
                case LinkType.HomeWorksQuantum:
                case LinkType.ESNWirelessSetUp:
                case LinkType.EnergiTriPakRF:
                case LinkType.MyRoomRF:
                case LinkType.LimelightRF:
                case LinkType.OblaniaNet:
                case LinkType.Pegasus:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Depending upon LinkType of Processor this function returns whether there will be need of adding Directional Device or not
        /// </summary>
        /// <param name="linkType"></param>
        /// <returns></returns>
        public static bool IsDirectionShapeRequired(this LinkType linkType)
        {
            // Defaults to true. The two range tests compare enum values by numeric order. Every
            // member declared from OblaniaNet through Pegasus, and from ETPRadio through Limelight,
            // inclusive, counts as non-directional. Reordering or inserting members in LinkType
            // therefore changes this result without any edit here.
            bool directionShapeRequired = true;
            if (linkType == LinkType.PowerPanel ||
               (linkType >= LinkType.OblaniaNet && linkType <= LinkType.Pegasus) ||
               (linkType >= LinkType.ETPRadio && linkType <= LinkType.Limelight)) //Non directional linktypes
            {
                directionShapeRequired = false;
            }

            return directionShapeRequired;
        }

        /// <summary>
        /// Combines explicit members with the IsMyRoomLink set. DALICCTOnly and
        /// HomeWorksDigitalLink are not listed, so not every ballast link from IsLinkTypeBallast
        /// qualifies.
        /// </summary>
        public static bool IsQSSolutionsSupported(this LinkType linkType) => linkType == LinkType.QS
                                || linkType == LinkType.StandAloneQS
                                || linkType == LinkType.DigitalBallast
                                || linkType == LinkType.Dali
                                || linkType == LinkType.DaliSimplyWhite
                                || linkType == LinkType.Dbi
                                || linkType == LinkType.DMXInput
                                || linkType == LinkType.DMXOutput
                                || linkType == LinkType.PowerPanel
                                || linkType.IsMyRoomLink()
                                || linkType == LinkType.Rpm
                                || linkType == LinkType.EnergiTriPakRF
                                || linkType == LinkType.ESNWirelessSetUp
                                || linkType == LinkType.LimelightRF
                                || linkType == LinkType.Pegasus
                                || linkType == LinkType.OblaniaNet;

        /// <summary>
        /// Only the IsProcessorQSLinkType set, both power panel links, EnergiTriPakRF, myRoomPlusQS
        /// and Thermostat qualify. Pegasus, MyRoomRF and StandAloneQS return false here.
        /// </summary>
        public static bool IsBACNetSupported(this LinkType linkType)
        {
            // ClearConnect LinkTypes support Share Protocol so we'll be cheking it seperatly.
            if (linkType.IsProcessorQSLinkType() ||
                linkType == LinkType.PowerPanel ||
                linkType == LinkType.MyRoomPowerPanel ||
                linkType == LinkType.EnergiTriPakRF ||
                linkType == LinkType.myRoomPlusQS ||
                linkType == LinkType.Thermostat)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the link is modbus link or thermostat link
        /// </summary>
        public static bool IsProcessorModbusLink(this LinkType linkType) => linkType == LinkType.MODBUS || linkType == LinkType.Thermostat;

        /// <summary>
        /// Gets a Value indicating whether the selected link type is HWQ.
        /// </summary>
        public static bool IsHomeWorksQuantumLink(this LinkType linkType) => linkType == LinkType.HomeWorksQuantum;

        /// <summary>
        /// Gets a value indicating whether the selected link type is HWQ or Pegasus.
        /// </summary>
        public static bool IsHomeWorksQuantumOrPegasusLink(this LinkType linkType) => (linkType == LinkType.HomeWorksQuantum) || (linkType == LinkType.Pegasus);

        /// <summary>
        /// Gets list of the ballast link types which is relavent for the given load type.
        /// </summary>
        /// <param name="loadType">LoadType enum value.</param>
        public static List<LinkType> GetCompatibleBallastLinkTypes(this LoadType loadType)
        {
            // Always returns a new list with at least one entry. The branches are tried in order
            // and the first match wins, so a load type passing several tests gets only the
            // earliest branch's links.
            List<LinkType> linkTypes = new List<LinkType>();
            if (loadType == LoadType.LumaCareQsFormat)
            {
                // LumaCareQsFormat is tested first and goes only on HomeWorksDigitalLink. This
                // mirrors the HomeWorksDigitalLink case in
                // GetCompatibleLoadTypeForBallastLinkType.
                linkTypes.Add(LinkType.HomeWorksDigitalLink);
            }
            else if (loadType.IsEcoSystem() || loadType.SupportsBallastInterfaces())
            {
                // Load types passing IsEcoSystem or SupportsBallastInterfaces go on
                // DigitalBallast. This test runs before the T-series and DALI tests, so those
                // later branches never see such loads.
                linkTypes.Add(LinkType.DigitalBallast);
            }
            else if (loadType.IsTSeries())
            {
                linkTypes.Add(LinkType.DaliSimplyWhite);
            }
            else if (loadType.IsDALIType6() || loadType.IsLEDCV())
            {
                // Both DALI link types are offered for DALI type 6 and LEDCV loads, in that order.
                // GetCompatibleLoadTypeForBallastLinkType mirrors this by listing LEDCVLoad under
                // both Dali and DALICCTOnly.
                linkTypes.Add(LinkType.Dali);
                linkTypes.Add(LinkType.DALICCTOnly);
            }
            else if (loadType.IsDALIType8())
            {
                // DALI type 8 loads get only DALICCTOnly, unlike type 6 loads, which also get
                // Dali.
                linkTypes.Add(LinkType.DALICCTOnly);
            }
            else
            {
                // With no ballast match, the result is a single LinkType.Unknown entry rather than
                // an empty list, so a caller sees Unknown instead of a zero count.
                linkTypes.Add(LinkType.Unknown);
            }

            return linkTypes;
        }

        /// <summary>
        /// Gets a compatible load type for the ballast linktype
        /// </summary>
        /// <param name="linkType">Ballast LinkType</param>
        public static IEnumerable<LoadType> GetCompatibleLoadTypeForBallastLinkType(this LinkType linkType)
        {
            // The reverse of GetCompatibleBallastLinkTypes. It returns an empty sequence for any
            // link type other than the five ballast links listed. DALICCTOnly is the only case
            // that yields several load types, in the order DaliType8Load, FullSpectrumLoad,
            // LEDCVLoad.
            List<LoadType> loadTypes = new List<LoadType>();
            switch (linkType)
            {
                case LinkType.DigitalBallast:
                    loadTypes.Add(LoadType.EcoSystemStore);
                    break;
                case LinkType.HomeWorksDigitalLink:
                    loadTypes.Add(LoadType.LumaCareQsFormat);
                    break;
                case LinkType.Dali:
                    loadTypes.Add(LoadType.LEDCVLoad);
                    break;
                case LinkType.DaliSimplyWhite:
                    loadTypes.Add(LoadType.TerraLiteLamp);
                    break;
                case LinkType.DALICCTOnly:
                    loadTypes.Add(LoadType.DaliType8Load);
                    loadTypes.Add(LoadType.FullSpectrumLoad);
                    loadTypes.Add(LoadType.LEDCVLoad);
                    break;
            }

            return loadTypes;
        }

        /// <summary>
        /// To get whether the given link is a wired link
        /// </summary>
        public static bool IsWired(this LinkType linkType) => linkType.IsQSLinkType() ||
                                                                        linkType.IsPowerPanelLink() ||
                                                                        linkType == LinkType.PRGQS ||
                                                                        linkType == LinkType.myRoomPlusQS ||
                                                                        linkType == LinkType.Thermostat ||
                                                                        linkType == LinkType.MyRoomPowerPanel ||
                                                                        linkType == LinkType.WiredDimmer;

        /// <summary>
        /// To get the linktype enum values
        /// </summary>
        /// <param name="filter">Filter Linktypes</param>
        public static IEnumerable<LinkType> GetLinkTypes(Predicate<LinkType> filter)
        {
            // An iterator: nothing is enumerated until the caller iterates, and the filter then
            // runs once per value. Enum.GetValues returns values in ascending numeric order, so
            // the results follow that order.
            foreach (var item in Enum.GetValues(typeof(LinkType)))
            {
                // A null filter yields every LinkType member.
                if (filter == null || filter.Invoke((LinkType)item))
                {
                    yield return (LinkType)item;
                }
            }
        }

        /// <summary>
        /// The same reflection lookup as GetSupportedChannelTypes, but for
        /// ProcessorLinkTypeAttribute. No null check is needed because an enum is a value type.
        /// Members without the attribute, and undefined numeric values, give
        /// ProcessorLinkType.Unknown.
        /// </summary>
        public static ProcessorLinkType GetProcessorLinkType(this LinkType linkType)
        {
            ProcessorLinkType plType = ProcessorLinkType.Unknown;
            // Using reflection
            MemberInfo[] mInfo = linkType.GetType().GetMember(linkType.ToString());
            if (mInfo != null && mInfo.Length > 0)
            {
                ProcessorLinkTypeAttribute attribute = System.Attribute.GetCustomAttribute(mInfo[0], typeof(ProcessorLinkTypeAttribute)) as ProcessorLinkTypeAttribute;
                if (attribute != null)
                {
                    plType = attribute.ProcessorLinkType;
                }
            }

            return plType;
        }

        /// <summary>
        /// Returns true for every link type.
        /// </summary>
        public static bool CanSpanOverMultipleFloors(this LinkType linkType) => true;

        /// <summary>
        /// Gets a Value indicating whether the selected link is a CCA link.
        /// </summary>
        public static bool IsCCALink(this LinkType linkType) => linkType == LinkType.HomeWorksQuantum;
    }
}
