/*
 * System kinds as flags, where some named members are combinations of other members rather than
 * single bits.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

[Flags]
public enum SystemTypes
{
    [I18NInformation(10486)] None = 0,
    [I18NInformation(10487)] Wired = 1,
    [I18NInformation(10488)] Wireless = 2,
    /// <summary>
    /// Hybrid is 3, or Wired | Wireless, and All is 7, which adds Standalone; neither includes
    /// HomeWorksRF or any higher bit.
    /// </summary>
    [I18NInformation(10489)] Hybrid = 3,
    [I18NInformation(10490)] Standalone = 4,
    [I18NInformation(10491)] All = 7,
    [I18NInformation(14095)] HomeWorksRF = 8,
    [I18NInformation(14096)] EcoSystem = 16,
    [I18NInformation(14097)] MaestroIR = 32,
    [I18NInformation(14098)] SpacerSystem = 64,
    [I18NInformation(14099)] System = 128,
    [I18NInformation(14100)] MaestroRF = 256,
    [I18NInformation(14101)] NonSystem = 512,
    // members named by 007, written here; numbers not in the first commit
    QSProcessor_Or_PHEC = 8192,
    Homeworks = 2048,
    HomeControl = 1024,
    Radiora2 = 4096,
    // members named by 007, written here; numbers not in the first commit
    WDT = 16384,
    // members named by 007, written here; numbers not in the first commit
    RF = 32768,
    // named by 058, written here; numbers not in the first commit
    RECEIVE = 65536,
    // named by 033 (AssignmentHelper), written here; numbers not in the first commit
    Lighting = 131072,
    // named by 033, written here; numbers not in the first commit
    Belridor = 131072,
    MyRoom = 262144,
    NWK = 524288,
    PhantomHybrid = 1048576,
    QuantumControlSystem = 2097152,
    Radio = 4194304,
    WiredSystem = 8388608,
    WirelessQSMSystem = 16777216,
    // members named by 047, written here; numbers not in the first commit
    QSOrMyRoom = 33554432,
    QuantumCommercial = 67108864,
        // members named by 047's reports, written here; numbers not in the first commit
        UnGroupedWireless = 134217728,
        // named by 047's design screens, written here; numbers not in the first commit
        EnhancedRoomController = 268435456,
        WallCommunicationsProcessor = 536870912,
        // named by 047's DevicePropertiesChangeHandler (as SensorConnectionSystemType.X), the last two bits; numbers not in the first commit
        ContactClosureOutput = 1073741824,
        Occ4W12V = unchecked((int)0x80000000),
        // named by 047's DevicePickerViewModel (the mask of the system types the toolbox offers only in a Quantum
        // toolbox), written here; numbers not in the first commit: no bit is free and no file gives the mask's
        // members, so it is empty and the toolbox keeps every system type
        AllQuantumToolboxProducts = None
}
