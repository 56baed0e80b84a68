/*
 * Diagram item for a high-voltage power input, tagged with its item type.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class HighVoltagePowerInput : OneLineItem
    {
        public HighVoltagePowerInput() : base(OneLineItemType.HighVoltagePowerInput)
        {
        }
    }
}
