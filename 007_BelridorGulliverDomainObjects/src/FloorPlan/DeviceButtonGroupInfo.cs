/*
 * Pairs a button group's index on a device with an optional stand-alone QS template button group
 * info ID, which is null when there is no such ID.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class DeviceButtonGroupInfo
    {
        public int ButtonGroupIndex;
        public uint? StandAloneQSTemplateButtonGroupInfoID { get; set; }

        public DeviceButtonGroupInfo(int buttonGroupIndex, uint? standAloneQSTemplateButtonGroupInfoID)
        {
            ButtonGroupIndex = buttonGroupIndex;
            StandAloneQSTemplateButtonGroupInfoID = standAloneQSTemplateButtonGroupInfoID;
        }
    }
}
