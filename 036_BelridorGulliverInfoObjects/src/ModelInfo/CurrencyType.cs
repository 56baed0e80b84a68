/*
 * Names the currencies used for retail prices and ties each one to localized text ids and to the
 * sales channels it applies to. The members take 1 to 4 and 6 to 10, with 0 for an unknown
 * currency.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Currency type of the retail pricing, this appends to the retail price
    /// in the pricebook
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// Has no text id and no channel attribute.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Has two text ids, a default one and one for the Label flavor, plus a channel value that
        /// combines three channel flags with |.
        /// </summary>
        [I18NInformation(19734)]
        [I18NInformation(TextFlavor.Label, 31824)]
        [Channel(ChannelTypes.DCurrUSD | ChannelTypes.Design | ChannelTypes.PCDesigner)]
        UnitedStatesDollar = 1,

        [I18NInformation(19735)]
        [I18NInformation(TextFlavor.Label, 31924)]
        [Channel(ChannelTypes.DCurrCAD | ChannelTypes.Design | ChannelTypes.PCDesigner)]
        CanadianDollar,

        [I18NInformation(19736)]
        [I18NInformation(TextFlavor.Label, 206)]
        [Channel(ChannelTypes.DCurrGBP)]
        Pound,

        /// <summary>
        /// Value 4, with only a default text id and a single channel.
        /// </summary>
        [I18NInformation(19737)]
        [Channel(ChannelTypes.DCurrEUR)]
        Euro,

        /// <summary>
        /// Set explicitly to 6 after 4, so 5 has no member; the members after it run from 7 to 10.
        /// </summary>
        [I18NInformation(19738)]
        [I18NInformation(TextFlavor.Label, 19658)]
        [Channel(ChannelTypes.DCurrINR)]
        IndianRupee = 6,

        [I18NInformation(19739)]
        [I18NInformation(TextFlavor.Label, 19659)]
        [Channel(ChannelTypes.DCurrJPY)]
        JapaneseYen,

        [I18NInformation(19740)]
        [I18NInformation(TextFlavor.Label, 19660)]
        [Channel(ChannelTypes.DCurrBRL)]
        BrazilianReal,

        [I18NInformation(19741)]
        [I18NInformation(TextFlavor.Label, 19661)]
        [Channel(ChannelTypes.DCurrMXN)]
        MexicanPeso,

        [I18NInformation(19742)]
        [I18NInformation(TextFlavor.Label, 19662)]
        [Channel(ChannelTypes.DCurrCNY)]
        Renminbi,
        // members named by 007, written here; numbers not in the first commit
        USD = 11,
        None = 12,
        // members named by 047, written here; numbers not in the first commit
        CAD = 13,
        MSRP1 = 14,
        MSRP2 = 15,
        US = 16
    }
}
