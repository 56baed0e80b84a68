/*
 * Lists the applications of the suite as flag values, and attaches metadata to each member through
 * attributes. The metadata covers the installer name, which database connection the application
 * opens, whether and how far it may reach the runtime server, the kind of sign-in secret, and its
 * index in a legacy database table. Attributes on enum members can only be read back by reflection
 * over the member, so a member's attribute set matters as much as its numeric value. Members from
 * DesignAndSetup through CompositeServiceManagerUI each take the next single bit, which lets a set
 * of applications be held in one int.
 */
using System;
using System.ComponentModel;

using Belridor.Gulliver.Infrastructure.AssemblyNameAtt;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Installer;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Flags makes ToString and parsing treat values as bit combinations. For example,
    /// DesignAndSetup | ControlAndMonitoring equals 0x3 and prints as both names, while None, 0, is
    /// the empty set. With an int base, bit 31 is the sign bit, so 0x40000000 (bit 30) is the
    /// highest positive single bit available.
    /// </summary>
    [Flags]
    public enum GulliverApplicationId : int
    {
        /// <summary>
        /// A default or uninitialised GulliverApplicationId equals None, and that value still
        /// carries a Project database connection attribute and a localized text id, though no
        /// installer name.
        /// </summary>
        [I18NInformationAttribute(2296)]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        None = 0x0,

        /// <summary>
        /// DesignAndSetup is one of only three members whose RuntimeServerConnection first argument
        /// is true, the others being MergedQuantum and MyRoom, and all three are limited to
        /// PublishAndBackupOnly. Its legacy index 0 matches bit 0. Each member through QGateway
        /// follows the same rule: 0x40 is bit 6 and maps to index 6.
        /// </summary>
        [InstallerInfo("DesignAndSetup")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [RuntimeServerConnection(true, RuntimeServerRemoteAccessLevel.PublishAndBackupOnly)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 0)]
        DesignAndSetup = 0x1,

        /// <summary>
        /// This is the only member marked with the Password secret type; QControlPlus alone uses
        /// Passcode.
        /// </summary>
        [InstallerInfo("ControlAndMonitor")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [I18NInformationAttribute(2060)]
        [AuthorizationSecretType(AuthorizationSecretTypes.Password)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 1)]
        ControlAndMonitoring = 0x2,

        [InstallerInfo("LoggingClient")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 2)]
        LoggingClient = 0x4,

        /// <summary>
        /// RuntimeService has no RuntimeServerConnection attribute, unlike the client applications
        /// on either side of it.
        /// </summary>
        [InstallerInfo("RuntimeService")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 3)]
        RuntimeService = 0x8,

        [InstallerInfo("GreenGlance")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 4)]
        GreenGlance = 0x10,

        [InstallerInfo("ReportingService")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 5)]
        ReportingServer = 0x20,

        /// <summary>
        /// The installer name comes from a constant key instead of a literal. Its legacy index 6 is
        /// the same number that RadioRA2EssentialsInclusive, RadioRA2Designer and
        /// RadioRA2FirmwareUpdateTool pass to GulliverApplicationIdBackwardCompatibility.
        /// </summary>
        [InstallerInfo(InstallerStrings.RadioRA2NameKey)]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.PublishAndBackupOnly)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 6)]
        RadioRA2 = 0x40,

        [InstallerInfo("FloorplanBuilder")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 7)]
        FloorplanBuilder = 0x80,

        /// <summary>
        /// The installer string here differs from the member name, so renaming one does not imply
        /// renaming the other.
        /// </summary>
        [InstallerInfo("Belridor Designer")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.PublishAndBackupOnly)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 8)]
        QuantumResi = 0x100,

        /// <summary>
        /// StandaloneQS and RadioRA2Designer share the installer string "Designer", so an installer
        /// name alone does not identify a single member.
        /// </summary>
        [InstallerInfo("Designer")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.PublishAndBackupOnly)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 9)]
        StandaloneQS = 0x200,

        /// <summary>
        /// PersonnaPC shares its installer name with PersonnaPCDatabaseInstaller. The two differ in
        /// the AssemblyName and RuntimeServerConnection attributes and in their legacy index.
        /// </summary>
        [InstallerInfo("PersonnaPC")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [AssemblyName("PERSONNAPC.UI")]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 10)]
        PersonnaPC = 0x400,

        [InstallerInfo("PersonnaPC")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 11)]
        PersonnaPCDatabaseInstaller = 0x800,

        [InstallerInfo("GreenGlanceWebService")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [AssemblyName("GREENGLANCESERVICE")]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 12)]
        GreenGlanceWebService = 0x1000,

        [InstallerInfo("ServiceManager")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 13)]
        ServiceManager = 0x2000,

        /// <summary>
        /// ServiceManagerUI carries only an installer name and a legacy index, with no
        /// DatabaseConnectionInfo.
        /// </summary>
        [InstallerInfo("ServiceManagerUI")]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 14)]
        ServiceManagerUI = 0x4000,

        /// <summary>
        /// Like RadioRA2, this member uses the Project connection, but its runtime server access
        /// level is All rather than PublishAndBackupOnly.
        /// </summary>
        [InstallerInfo("EssentialsInclusive")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [GulliverApplicationIdBackwardCompatibility(6)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 15)]
        RadioRA2EssentialsInclusive = 0x8000,

        [InstallerInfo("Designer")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [GulliverApplicationIdBackwardCompatibility(6)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 16)]
        RadioRA2Designer = 0x10000,

        /// <summary>
        /// MergedQuantum has the same attribute values as DesignAndSetup except for its legacy
        /// index, 17.
        /// </summary>
        [InstallerInfo("DesignAndSetup")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [RuntimeServerConnection(true, RuntimeServerRemoteAccessLevel.PublishAndBackupOnly)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 17)]
        MergedQuantum = 0x20000,

        [InstallerInfo("GreenGlanceWebService")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 18)]
        GreenGlanceWebServiceLauncher = 0x40000,

        [InstallerInfo("QuantumWebService")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [AssemblyName("QUANTUMWEBSERVICE")]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 19)]
        QuantumWebService = 0x80000,

        [InstallerInfo("Metered Power Service")]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 20)]
        MeteredPowerServiceLauncher = 0x100000,

        [InstallerInfo("FirmwareUpdateTool")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [GulliverApplicationIdBackwardCompatibility(6)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 21)]
        RadioRA2FirmwareUpdateTool = 0x200000,

        [InstallerInfo("TakeOffTool")]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 22)]
        TakeOffTool = 0x400000,

        [InstallerInfo("Q-Gateway")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        [RuntimeServerConnection(false, RuntimeServerRemoteAccessLevel.All)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 23)]
        QGateway = 0x800000,

        /// <summary>
        /// QControlPlus has no installer name, database connection or legacy index; it carries only
        /// a localized text id and the Passcode secret type.
        /// </summary>
        [I18NInformationAttribute(20676)]
        [AuthorizationSecretType(AuthorizationSecretTypes.Passcode)]
        QControlPlus = 0x1000000,

        /// <summary>
        /// From this member on, no legacy index mapping is attached, except on MyRoom.
        /// </summary>
        [InstallerInfo("Database Merge Tool")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        QuantumDatabaseMergeTool = 0x2000000,

        [InstallerInfo("Q-Alerts")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        AlertServer = 0x4000000,

        /// <summary>
        /// UserGateway is the only member that uses the User database connection.
        /// </summary>
        [InstallerInfo("UserGateway")]
        [DatabaseConnectionInfo(DatabaseConnection.User)]
        UserGateway = 0x8000000,
        
        /// <summary>
        /// MyRoom carries the same attribute values as MergedQuantum, including legacy index 17,
        /// while holding a different flag bit.
        /// </summary>
        [InstallerInfo("DesignAndSetup")]
        [DatabaseConnectionInfo(DatabaseConnection.Project)]
        [RuntimeServerConnection(true, RuntimeServerRemoteAccessLevel.PublishAndBackupOnly)]
        [DBVersionToGulliverApplicationIdMap("1.26.17", 17)]
        MyRoom = 0x10000000,

        [InstallerInfo("CompositeGateway")]
        [DatabaseConnectionInfo(DatabaseConnection.RuntimeProject)]
        CompositeGateway = 0x20000000,

        [InstallerInfo("CompositeServiceManager")]
        CompositeServiceManager = 0x40000000,

        [InstallerInfo("CompositeServiceManagerUI")]
        CompositeServiceManagerUI = int.MinValue,

        /// <summary>
        /// The id of a process that is none of the applications, for which GulliverConfiguration
        /// reads no instance file; a number after the appended members below.
        /// </summary>
        DummyApp = 0x40000013,
        // members named by 007, written here; numbers not in the first commit
        SetupDataManager = 0x40000001,
        SetupDataManagerUnitLoader = 0x40000002,
        SecurityListApplication = 0x40000003,
        RemoteClient = 0x40000005,
        DatabaseConversion = 0x40000006,
        BelridorDesigner = 0x40000007,
        BelridorDesignTool = 0x40000008,
        Phoenix = 0x40000009,
        RPM = 0x4000000A,
        QSelect = 0x4000000B,
        Cavalier = 0x4000000C,
        // members named by 007, written here; numbers not in the first commit
        TimeClockCloud1011C = 0x4000000D,
        TimeClockCloud1011CSwitch = 0x4000000E,
        // the time-clock application, which 007's PresetAssignment.Database.cs compares with CurrentApplicationId; number not in the first commit
        TimeClock = 0x4000000F,
        // the cloud-services application, which 007's UserNameUnique compares with CurrentApplicationId (as ApplicationIdentifier); number not in the first commit
        PC_CLOUD_SERVICES = 0x40000010,
        // the viewer and the Macintosh designer, in which 007's TimeclockAssignableObjectAssociation seeds no presets; numbers not in the first commit
        GulliverViewer = 0x40000011,
        MacintoshProjectDesigner = 0x40000012
    }
}
