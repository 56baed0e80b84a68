/*
 * Programming model kinds, with values running from 0 to 15 without gaps.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ProgrammingModelResourceRepresentation
{
    public enum ProgrammingModelType
    {
        Unknown = 0,
        SingleActionProgrammingModel = 1,
        ToggleProgrammingModel = 2,
        AdvancedToggleProgrammingModel = 3,
        DualActionProgrammingModel = 4,
        /// <summary>
        /// Each Raise member is followed by its Lower partner one value higher, for example
        /// JogRaise at 10 and JogLower at 11, but the Raise values are not all odd.
        /// </summary>
        MasterRaiseProgrammingModel = 5,
        MasterLowerProgrammingModel = 6,
        SingleSceneRaiseProgrammingModel = 7,
        SingleSceneLowerProgrammingModel = 8,
        SimpleDualActionProgrammingModel = 9,
        JogRaiseProgrammingModel = 10,
        JogLowerProgrammingModel = 11,
        JogToLatchRaiseProgrammingModel = 12,
        JogToLatchLowerProgrammingModel = 13,
        SimpleConditionalProgrammingModel = 14,
        AdvancedConditionalProgramModel = 15
    }
}
