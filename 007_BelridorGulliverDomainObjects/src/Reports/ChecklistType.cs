/*
 * Checklist kinds with explicit values that run without gaps from 0 to 22, so each keeps its
 * number if members are reordered. An unset ChecklistType reads as GeneralQuantumRequirements, the
 * zero value.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Indicates the type of the Checklist
    /// </summary>
    public enum ChecklistType
    {
        GeneralQuantumRequirements = 0,
        Hub = 1,
        GeneralEcosystem=2,
        GraphikQS=3,
        QSNEco=4,
        QSN4T4S=5,
        Panels=6,
        QSM = 7,
        myRoomPlus=8,
        myRoomPrime=9,
        Vive=10,
        myRoomProcessor = 11,
        myRoomLighting = 12,
        myRoomHVAC = 13,
        myRoomShades = 14,
        myRoomCELS = 15,
        myRoomPMS = 16,
        myRoomHotSOS = 17,
        myRoomSwitchingDimmingModule = 18,
        Oblania = 19,
        Athena = 20,
        CCX = 21,
        QsDinPanel = 22,
        // members named by 047, written here; numbers not in the first commit
        MrProcessor = 23,
        MySwitchingDimmingModule = 24,
        Panel = 25
    }
}
