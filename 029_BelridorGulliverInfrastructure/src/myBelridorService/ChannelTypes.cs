/*
 * Defines account channels as single-bit flags in bits 0 to 28, plus named unions of them. Most
 * bits carry a Display name and a ValidProductTypes attribute listing product types; the currency
 * bits and QTT carry only a Display name. One int holds a user's whole channel set, and a test
 * such as (channels & ChannelTypes.Oblania) != 0 checks a single bit. Union members may name bits
 * declared further down, which C# enum initializers allow.
 */
using System.ComponentModel.DataAnnotations;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    /// <summary>
    /// With [Flags], ToString on a value that exactly matches a union prints the union's name. For
    /// example, LDB|DesVive|DesmyRoom|DesQuantum prints as LDALL.
    /// </summary>
    [Flags]
    public enum ChannelTypes : long
    {
        /// <summary>
        /// HasFlag(None) is true for every value, so test membership with a nonzero flag.
        /// </summary>
        None = 0,

        [Display(Name = "LDB")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        LDB = 1 << 0,

        [Display(Name = "DesVive")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        DesVive = 1 << 1,

        [Display(Name = "DesmyRoom")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        DesmyRoom = 1 << 2,

        [Display(Name = "DesQuantum")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        DesQuantum = 1 << 3,

        /// <summary>
        /// Shares the Display name CommmyRoomLegacy with the bit-20 member, so mapping a Display
        /// string back to a member finds two candidates.
        /// </summary>
        [Display(Name = "CommmyRoomLegacy")]
        [ValidProductTypes(ProductTypes=new[] { ProductType.Quantum })]
        LDLegacymyRoom = 1 << 4,

        [Display(Name = "LDBlockUsageTrac")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        LDBlockUsageTrac = 1 << 5,

        [Display(Name = "LDAlpha")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        LDAlpha = 1 << 6,

        [Display(Name = "LDBeta")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        LDBeta = 1 << 7,

        [Display(Name = "OQT")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        OQT = 1 << 8,
        /// <summary>
        /// Bits 0 to 3 give 1+2+4+8 = 15.
        /// </summary>
        [Display(Name = "DesAll")]
        LDALL = LDB | DesVive | DesmyRoom | DesQuantum,


        [Display(Name = "DCurrUSD")]
        DCurrUSD = 1 << 9,

        [Display(Name = "DCurrCAD")]
        DCurrCAD = 1 << 10,

        [Display(Name = "DCurrGBP")]
        DCurrGBP = 1 << 11,

        [Display(Name = "DCurrEUR")]
        DCurrEUR = 1 << 12,

        [Display(Name = "DCurrINR")]
        DCurrINR = 1 << 13,

        [Display(Name = "DCurrJPY")]
        DCurrJPY = 1 << 14,

        [Display(Name = "DCurrBRL")]
        DCurrBRL = 1 << 15,

        [Display(Name = "DCurrMXN")]
        DCurrMXN = 1 << 16,

        [Display(Name = "DCurrCNY")]
        DCurrCNY = 1 << 17,

        /// <summary>
        /// Combines the nine currency bits 9 to 17 with HWQSAll and RA2All (bits 23 and 24).
        /// HasFlag(CurrencyAll) is true only when all eleven bits are set.
        /// </summary>
        CurrencyAll = DCurrUSD | DCurrCAD | DCurrGBP | DCurrEUR | DCurrINR | DCurrJPY | DCurrBRL | DCurrMXN | DCurrCNY | HWQSAll | RA2All,


        [Display(Name = "CommQuantum")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum })]
        CommQuantum = 1 << 18,

        [Display(Name = "CommmyRoom")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.MyRoom })]
        CommmyRoom = 1 << 19,

        [Display(Name = "CommmyRoomLegacy")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum })]
        CommmyRoomLegacy = 1 << 20,

        /// <summary>
        /// 2^18 + 2^19 = 786432. CommmyRoomLegacy (bit 20) is not part of this union.
        /// </summary>
        [Display(Name = "CommAll")]
        CommAll = CommQuantum | CommmyRoom,

        /// <summary>
        /// Quickship Team
        /// </summary>
        [Display(Name = "QTT")]
        QTT = 1 << 21,

        /// <summary>
        /// The Display name DLSI differs from the member name LSI, so ToString and a Display lookup
        /// give different text.
        /// </summary>
        [Display(Name = "DLSI")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        LSI = 1 << 22,

        [Display(Name = "PIDHW013")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi })]
        HWQSAll = 1<<23,/*Hardware Companion module QS*/

        [Display(Name = "RadioRA 3 All")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2 })]
        RA2All = 1 << 24,

        /// <summary>
        /// Covers bits 0 to 3, 18 to 20, 22 to 24, and 26.
        /// </summary>
        ProductChannel = LDB | DesVive | DesmyRoom | DesQuantum | CommQuantum | CommmyRoom | CommmyRoomLegacy | LSI | HWQSAll | RA2All | Oblania,

        /// <summary>
        /// Irvine Channel
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS, ProductType.Quantum })]
        IrvineChannel = 1<<25, //33554432

        [Display(Name = "Design Oblania Legacy")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        Oblania = 1 << 26,

        /// <summary>
        /// Used for DTDT phase 1
        /// </summary>
        [Display(Name = "Beta_BelridorDesignerPlus_DTDTPhaseOne")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        Beta_BelridorDesignerPlus_DTDTPhaseOne = 1 << 27,
        
        /// <summary>
        /// Used for DTDT+OQT Hybrid product
        /// </summary>
        [Display(Name = "Beta_BelridorDesignerPlus_DTDT_OQT_Hybrid")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.StandaloneQS })]
        Beta_BelridorDesignerPlus_DTDT_OQT_Hybrid = 1 << 28,

        /// <summary>
        /// Names every bit from 0 to 28, so the value is 2^29 − 1 = 536870911. A bit added above 28
        /// is not in All until it is listed here.
        /// </summary>
        All = LDB | DesVive | DesmyRoom | DesQuantum | CommAll | QTT | DCurrCAD | DCurrUSD | DCurrGBP | DCurrEUR | DCurrINR | DCurrJPY | DCurrBRL | DCurrMXN | DCurrCNY | LDBlockUsageTrac | LSI | HWQSAll | LDAlpha | LDLegacymyRoom| CommmyRoomLegacy | LDBeta | RA2All | IrvineChannel | Oblania | Beta_BelridorDesignerPlus_DTDTPhaseOne | Beta_BelridorDesignerPlus_DTDT_OQT_Hybrid | OQT,

        // The channels that the catalogue (036) names: the channels of its report pages, toolbox
        // platforms and shade communication types, from bit 29 on (hence long).
        NONE = None,
        AdvancedProgramming = 1L << 29,
        BelridorConnect = 1L << 30,
        BelridorServices = 1L << 31,
        ContactClosureInterface = 1L << 32,
        ContactClosureSystems = 1L << 33,
        Design = 1L << 34,
        Eclipse = 1L << 35,
        Fhd2 = 1L << 36,
        HomeWorksIP = 1L << 37,
        Load = 1L << 38,
        MobiusRMS = 1L << 39,
        OnPremise = 1L << 40,
        PCDesigner = 1L << 41,
        PCProgrammer = 1L << 42,
        PRG = 1L << 43,
        PRGConnectionMode = 1L << 44,
        Pri = 1L << 45,
        Provisioning = 1L << 46,
        RA3 = 1L << 47,
        RS3LSI = 1L << 48,
        Shades = 1L << 49,
        Sivoia = 1L << 50,
        Smr3Large = 1L << 51,
        Smr3Medium = 1L << 52,
        Smr3small = 1L << 53,
        TechnicalSupport = 1L << 54,
        Thermostat = 1L << 55,
        WallmountSensors = 1L << 56,
        drabevio = 1L << 57,
        rF = 1L << 58,
        // members named by 007, written here; numbers not in the first commit. From Superuser on: bit 63, which no other
        // member carries (the Pricing_* bits 59-62 are read as currency channels), with one of the bits 29-48, which no
        // channel name gives a user (none of those members has a product type), so no first-commit
        // channel's bit; the offline and owner channels carry the name the code reads (no ValidProductTypes: the reader
        // maps only channels that offer a product, so they give an offline user no product)
        Pricing_CAN = 576460752303423488,
        Pricing_Custom = 1152921504606846976,
        Pricing_INT = 2305843009213693952,
        Pricing_USD = 4611686018427387904,
        Superuser = (1L << 63) | (1L << 29),
        OblaniaSystemChannel = (1L << 63) | (1L << 30),
        NoChannels = (1L << 63) | (1L << 31),
        // named by 033 (ModelViews), written here; numbers not in the first commit
        DirectToDistributorSSOUser = (1L << 63) | (1L << 32),
        QSE_CI_NWK_E = (1L << 63) | (1L << 33),
        QSE_NWK_D = (1L << 63) | (1L << 34),
        QSE_NWK_E = (1L << 63) | (1L << 35),
        QSE_NWK_WBX_E = (1L << 63) | (1L << 36),
        QSE_R_BH_E = (1L << 63) | (1L << 37),
        // named by 047 (the application), written here; numbers not in the first commit
        SDK = (1L << 63) | (1L << 38),
        ClientServer = (1L << 63) | (1L << 39),
        Specifier = (1L << 63) | (1L << 40),
        PoE = (1L << 63) | (1L << 41),
        // named by 047 (the application), written here; numbers not in the first commit
        [Display(Name = "Owner")]
        Owner = (1L << 63) | (1L << 42),
        [Display(Name = "Development")]
        Development = (1L << 63) | (1L << 43),
        [Display(Name = "GenericOffline")]
        GenericOffline = (1L << 63) | (1L << 44),
        [Display(Name = "RetailerGeneral")]
        RetailerGeneral = (1L << 63) | (1L << 45),
        [Display(Name = "RetailerSpecific")]
        RetailerSpecific = (1L << 63) | (1L << 46),
        [Display(Name = "ManufacturerNonSpecific")]
        ManufacturerNonSpecific = (1L << 63) | (1L << 47),
        MyALSChannel = (1L << 63) | (1L << 48)
    }
}
