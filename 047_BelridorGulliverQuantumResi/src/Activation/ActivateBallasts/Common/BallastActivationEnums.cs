/*
 * Enums for DALI ballast activation: the modes and states of an addressing run, level and
 * parameter choices, status bits and visibility masks. Members tagged with I18NInformation carry
 * the id of their display text; untagged members have none.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    public enum BallastActivationMode
    {
        Basic,
        Advanced,
        ReplacedUnAddressBallast,
        ReplacedAddressNewBallast
    }

    /// <summary>
    /// Unknown is the zero default.
    /// </summary>
    public enum BallastActivationState
    {
        Unknown,
        EnteringAddressingMode,
        FetchingBallastStatus,
        BallastStatusFetched,
        UnAddressingBallasts,
        RemappingBallastAddressesInProgress,
        Finalized,
        CommunicationFailure,
        AddressingBallasts,
        DuplicateUnaddressingDone
    }

    /// <summary>
    /// The two Replaced members share names with BallastActivationMode but have values 4 and 5 here
    /// versus 2 and 3 there, so a cast between the two enums changes meaning.
    /// </summary>
    public enum BallastAddressingMode
    {
        UnKnown,
        RemapBallastAddress,
        ResolveDuplicateAddress,
        UnAddressBallast,
        ReplacedUnAddressBallast,
        ReplacedAddressNewBallast
    }

    public enum CustomLevelFormat
    {
        [I18NInformation(19933)]
        Percentage,

        [I18NInformation(17798)]
        HexDecimal
    }

    public enum BallastFrequencyMode
    {
        Once,
        Twice,
        Multiple
    }

    /// <summary>
    /// Good is 0, so HasFlag(Good) is true for every status, and Good must be tested by equality.
    /// Bad is 0xC3 (0x01 | 0x02 | 0x40 | 0x80), and a status of 0x42 reads as LampFailure plus MIA.
    /// </summary>
    [Flags]
    [SuppressMessage("ReSharper", "IdentifierTypo")]
    public enum DaliBallastStatus
    {
        [I18NInformation(12062)]
        Good = 0x00,

        [I18NInformation(28047)]
        ControlFailure = 0x01,

        [I18NInformation(28208)]
        LampFailure = 0x02,

        [I18NInformation(7579)]
        MIA = 0x40,

        [I18NInformation(28049)]
        PowerFailure = 0x80,

        Bad = (ControlFailure | LampFailure | MIA | PowerFailure)
    }

    /// <summary>
    /// Stored as ushort. Custom is 0xFFFF (65535), far above HighEndTrim's 254, so it never equals
    /// another named level.
    /// </summary>
    public enum BallastLevel : ushort
    {
        [I18NInformation(944)]
        Off = 0,

        [I18NInformation(10656)]
        LowEndTrim = 1,
        
        [I18NInformation(10657)]
        HighEndTrim = 254,        

        [I18NInformation(13154)]
        Custom = 0xFFFF,
        // members named by 047, written here; numbers not in the first commit (the ushort is full above
        // Custom, so unused values below it that are no DALI level, as Custom is not)
        MaximumLevel = 0xFFFD,
        MinimumLevel = 0xFFFE,
    }

    /// <summary>
    /// Starts at 1, so a default of 0 matches neither mode.
    /// </summary>
    public enum BallastVerificationMode
    {
        VerificationByCustomer = 0x01,
        VerificationByEngineer = 0x02
    }
    
    public enum BallastRefreshMode
    {
        Unknown,
        WholeLoop,
        AllPropertiesForSingleBallast,
        SinglePropertyForAllBallast
    }

    public enum BallastInformationFetchStatus
    {
        NotFetched = 0,
        FetchingInProgress = 0x01,
        FetchingCompletedWithBallastFoundInSpace = 0x02,
        FetchingCompletedWithNoBallastFoundInSpace = 0x04
    }

    /// <summary>
    /// LowEndTrim and HighEndTrim reuse BallastLevel's display ids, so both enums show the same
    /// labels.
    /// </summary>
    public enum BallastParameter
    {
        [I18NInformation(10656)]
        LowEndTrim = 0x01,

        [I18NInformation(10657)]
        HighEndTrim = 0x02,

        [I18NInformation(1675)]
        EmergencyLevel = 0x03,

        [I18NInformation(20458)]
        FadeTime = 0x04,

        [I18NInformation(27732)]
        FadeRate = 0x05
    }

    /// <summary>
    /// Both is 0x03, the OR of the customer bit (0x01) and the engineer bit (0x02).
    /// </summary>
    public enum AdvanceBallastParametersVisibility : byte
    {
        None = 0x00,
        CustomerOnlyParameters = 0x01,
        EngineerOnlyParameters = 0x02,
        Both = 0x03
    }

    public enum VerifyWiringScope
    {
        [I18NInformation(27724)]
        SelectedBallast = 1,
        [I18NInformation(27723)]
        WholeLoop = 2,
    }
}
