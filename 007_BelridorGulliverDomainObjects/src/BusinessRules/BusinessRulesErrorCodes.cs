/*
 * Written here: three tables of business-rule error codes that 007 names and the first commit declares nowhere. Each
 * member is the BusinessRulesErrorCodeEnum code of the rule that its name and its caller point to.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>Codes compared as numbers: the fixture's PhaseControl rule (PhaseControlCompatibleForPhaseSelectableDevice).</summary>
    internal static class BusinessRulesErrorCodes
    {
        public const int PhaseControlValid = (int)BusinessRulesErrorCodeEnum.PhasControlCompatibility;
    }

    /// <summary>Codes set through an int, as ZoneNumberUniqueAtSameLevel's comment tells (Bug #146040).</summary>
    internal static class BusinessRulesExceptionLowerLimit
    {
        public const int DUPLICATE_ZONE_NUMBER = (int)BusinessRulesErrorCodeEnum.DUPLICATE_ZONE_NUMBER;
        public const int CANNOT_ASSIGN_ELI_ON_VIVE_AND_ESN_SAME_TIME = (int)BusinessRulesErrorCodeEnum.CannotMixViveAndESNOnSameTelneriaELI;
    }

    /// <summary>Codes compared as the enum: a colour swatch's name taken (UniqueName, which ColorSwatchTemplate registers on Name).</summary>
    public static class BusinessRulesErrorCode
    {
        public const BusinessRulesErrorCodeEnum SwatchNameAlreadyExists = BusinessRulesErrorCodeEnum.DUPL_NAMEERROR;
        // named by 033 (EnclosureModelView): the code CanAssignToPoEPort raises when a second port of a device group
        // is connected to the building network
        public const BusinessRulesErrorCodeEnum CanOnlyHaveOnePortConnectedToBuildingNetworkPerDeviceGroup = BusinessRulesErrorCodeEnum.CannotAssignToPoEPort;
    }
}
