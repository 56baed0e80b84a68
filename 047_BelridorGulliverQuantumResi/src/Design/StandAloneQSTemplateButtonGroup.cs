/*
 * Written for the build: the equipment screen compares a device's first button group template
 * (StandAloneQSTemplateButtonGroupInfo.Id) with these names, and the first commit declares them
 * nowhere. The ids are the two that the floor plan's ShouldChangeFunctionForDevice uses in the same
 * places for the same rule (ConnectionWarningMessageManager: 2 and 70, swapped by sensor type).
 * Only the members named.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum StandAloneQSTemplateButtonGroup : uint
    {
        Shades_And_Lights = 2,
        Occupancy_Level = 70,
        // the QSE-IO CCO module's template the link tree compares with (as StandAloneQSTemplateButtonGroupGroupType); no id
        // is given, so 0, which fetches no template
        QsioCcoGroupModule = 0
    }
}
