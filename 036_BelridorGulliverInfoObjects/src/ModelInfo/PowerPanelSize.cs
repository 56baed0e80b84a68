/*
 * Lists power panel sizes; each member has a default text and may add NoSemicoleFormat or PowerPak
 * flavors.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    //The size of the Power Panel 
    public enum PowerPanelSize
    {
        [I18NInformation(14410)]
        Unknown,
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20104)]
        [I18NInformation(TextFlavor.PowerPak, 34640)]
        [I18NInformation(19581)]
        Mini,
        /// <summary>
        /// Mini and Standard have a PowerPak text, Large has only a default text, and XLarge has no
        /// PowerPak text.
        /// </summary>
        [I18NInformation(20105)]
        [I18NInformation(TextFlavor.PowerPak, 30835)]
        Standard,
        [I18NInformation(20106)]
        Large,
        [I18NInformation(TextFlavor.NoSemicoleFormat, 20107)]
        [I18NInformation(19584)]
        XLarge,
        // members named by 007, written here; numbers not in the first commit
        ExtraLarge,
        Small,
        GeneralPurpose,
        D02X20,
        D02X30,
        D04X20,
        Size24,
        None = 13,
        Medium,
        // named by 058, written here; numbers not in the first commit
        Eight8PPanelType = 15,
        Six6SPanelType = 16,
        StandardAndAbove = 17,
        Ten10SPanelType = 18,
        Two2SPanelType = 19,
        // members named by 047, written here; numbers not in the first commit
        Invalid = 20
    }
}
