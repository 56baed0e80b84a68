/*
 * Names the engraving order as a byte: standard, predefined or post-defined, each with display
 * text.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    //mirrors ENGRAVING_ORDER_TYPE_PARM enumeration in belridor/comck/ccklfix.h
    //Version 2.0: Added extra engraving styles introduced for RingMaster Phase 2 Final
    public enum EngravingOrderStyle : byte
    {
        /// <summary>
        /// Unknown has no I18NInformation attribute. It is the value a zero-initialized field
        /// holds.
        /// </summary>
        Unknown = 0,
        [I18N.I18NInformation( I18N.I18NStrings.OrderStyle_Standard )]
        Standard = 1,
        [I18N.I18NInformation( I18N.I18NStrings.EngravingOrderStyle_Predefined )]
        Predefined = 2,
        [I18N.I18NInformation( I18N.I18NStrings.EngravingOrderStyle_PostDefined )]
        PostDefined = 3,
        // members named by 007, written here; numbers not in the first commit
        EngravingFullBaseKit = 4,
        ByContainerGroup = 5,
        Default = 6,
        Undefined = 7,
        NonStandardEngraving = 8,
        NonStandardBlank = 10,
        Quantity = 11,
        AlwaysLeftToRight = 12,
        LeftToRightThenDownToLeft = 13,
        ArrayOfEngravings = 14,
        StandAloneEngraving = 15,
        Engraving = 16,
        // members named by 009, written here; numbers not in the first commit
        NonAlpha = 17,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        CustomEngraving = 18,
        EngravingEgr = 19,
        HardwareOrSvgNoWallplateLabel = 20,
        HardwareOrSvgWithWallplateLabel = 21,
        PostDefinedPalladiomFaceplate = 22,
        PreEngraved = 23,
        // members named by 047, written here; numbers not in the first commit
        ButtonKitWiseOrder = 24,
        Custom = 25,
        DefaultOrder = 26,
        FromTop2To1 = 27,
        PreAssembled = 28,
        RearBasedCustom = 29,
        RearBasedStandard = 30
    }
}
