/*
 * Holds fixed English text for diagnostics reports: column headers for sensors, devices, ballasts,
 * processors and quick tests, guidance messages for problem statuses, and report header and
 * status-list strings. Three methods assemble ordered column sets from these constants. The Clear
 * Connect Type A set is the base device columns as they stand. The Type X set appends five
 * radio-measurement columns only while the QuickTestMePackage feature flag is on. The processor
 * set is its own fixed seven-column list. The only shared value is the base array, and no call
 * order is required.
 */
namespace Belridor.Gulliver.ModelViews;

public static class DiagnosticsConstants
{
    public const string SENSORNAMEHEADER = "Sensor Name";
    public const string SENSORTYPEHEADER = "Sensor Type";
    public const string AREAOFSENSORLOCATIONHEADER = "Area of Sensor Location";
    public const string LANDINGDEVICEHEADER = "Landing Device";
    public const string LANDINGDEVICETYPEHEADER = "Landing Device Type";
    public const string LANDINGDEVICEAREAHEADER = "Landing Device Area";
    public const string LANDINGDEVICELINKASSIGNHEADER = "Landing Device Link Assignment";
    public const string SENSORBALLASTADDRESSHEADER = "Ballast Addr / QSM Slot";
    public const string SENSORSTATUSHEADER = "Status";
    public const string SENSORVALUEHEADER = "Value";

    /// <summary>
    /// Device report column headers, used by BaseDiagnosticsPropertyNames below.
    /// </summary>
    public const string DEVICENAMEHEADER = "Device Name";
    public const string DEVICESERIALNUMBERHEADER = "Serial #";
    public const string DEVICELOCATIONHEADER = "Location";
    public const string DEVICETYPEHEADER = "Device Type";
    public const string DEVICESTATUSHEADER = "Device Status";
    public const string ACTIONHEADER = "Action";
    public const string LINKASSIGNMENT = "Link Assignment";

    /// <summary>
    /// Ordered base column set for device reports: seven names, with firmware version fifth and
    /// discovery information last. It can name FIRMWAREVERSIONHEADER and DiscoveryInformation
    /// before their declarations because they are const values fixed at compile time, so this
    /// static initializer never sees them unset.
    /// </summary>
    public static readonly string[] BaseDiagnosticsPropertyNames =
    [
        DEVICENAMEHEADER, 
        DEVICESERIALNUMBERHEADER, 
        DEVICELOCATIONHEADER, 
        DEVICETYPEHEADER, 
        FIRMWAREVERSIONHEADER, 
        DEVICESTATUSHEADER, 
        DiscoveryInformation,
    ];
    
    /// <summary>
    /// Returns the very array held in BaseDiagnosticsPropertyNames, not a copy. Every caller of
    /// this method shares that one instance, as do callers of the Type X method while the flag is
    /// off.
    /// </summary>
    public static string[] GetClearConnectTypeADiagnosticsPropertyNames()
    {
        return BaseDiagnosticsPropertyNames;
    }
    public static string[] GetClearConnectTypeXDiagnosticsPropertyNames()
    {
        var diagnosticPropertyNames = BaseDiagnosticsPropertyNames;
        // The flag is read on each call, so the result follows its state at call time. With the
        // flag on, a new twelve-element array is built: the seven base names followed by the five
        // measurement names in the order below.
        if (FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.QuickTestMePackage))
        {
            diagnosticPropertyNames =
            [
                .. BaseDiagnosticsPropertyNames,

                NOISEFLOOR,
                CONNECTIVITY,
                RETURNPATHSTATUS,
                CCXSTRENGTH,
                CCXRESOLUTION,
            ];
        }
        return diagnosticPropertyNames;
    }
    /// <summary>
    /// Extra column names. The last five are appended only by the Type X method, and CONNECTIVITY
    /// and NOISEFLOOR are also reused in the processor set.
    /// </summary>
    public const string DiscoveryInformation = "Discovery Information";
    public const string NOISEFLOOR = "Noise Floor";
    public const string CONNECTIVITY = "Connectivity";
    public const string RETURNPATHSTATUS = "Return Path Status";
    public const string CCXSTRENGTH = "CCX Strength";
    public const string CCXRESOLUTION = "CCX Resolution";

    public const string PROCESSORNAMEHEADER = "Processor Name";
    public const string CCADEVICES = "CCA Devices";
    public const string CCXDEVICES = "CCX Devices";
    public const string CCXCHANNEL = "CCX Channel";

    /// <summary>
    /// Builds a new seven-element array on every call. It reuses the device "Location" header for
    /// the processor's location, and it lists connectivity before noise floor, the opposite of the
    /// Type X order.
    /// </summary>
    public static string[] GetProcessorDiagnosticsPropertyNames()
    {
        return
        [
            PROCESSORNAMEHEADER,
            DEVICELOCATIONHEADER,
            CCADEVICES,
            CCXDEVICES,
            CONNECTIVITY,
            NOISEFLOOR,
            CCXCHANNEL
        ];
    }
    //quicktest related constants
    public const string QUICKTESTDEVICEINTEGRATIONHEADER = "Device/Integration";
    /// <summary>
    /// Same text as DEVICENAMEHEADER, kept as its own constant for quick-test reports;
    /// QUICKTESTSTATUSHEADER likewise repeats the sensor "Status" text.
    /// </summary>
    public const string QUICKTESTDEVICENAMEHEADER = "Device Name";
    public const string QUICKTESTSTATUSHEADER = "Status";
    public const string QUICKTESTINPUTRECEIVEDHEADER = "Input Received";
    public const string QUICKTESTPASSSTRING = "Pass";
    public const string QUICKTESTDEVICE = "Device";
    public const string QUICKTESTINTEGRATION = "Integration";
    public const string QUICKTESTCOMMANDRECEIVED = "Command Received";
    public const string QUICKTESTAREAPATH = "Area Name";
    public const string QUICKTESTTIMESTAMP = "Verification Date";

    //dot14 device START specific
    public const string BALLASTADDRESSHEADER = "Address";
    public const string DRIVERTYPEHEADER = "Driver Type";

    //ALD specific constants
    public const string MODELINFORMATION = "Model Information";
    public const string FIRMWARE = "Firmware";
    public const string FIRMWAREVERSIONHEADER = "Firmware Version";

    //Action messages
    public const string NOTINDBACTIONMESSAGE = "Add the device to your project, or if it exists assign it to a link.";
    public const string NOTRESPONDINGACTIONMESSAGE = "Please refer to troubleshooting tips as follows:  For processor connections.  For communication issues.  For QS Links  For Eco Links.  ESN/QS Problem Isolation Techniques.";
    public const string NOTACTIVATEDACTIONMESSAGE = "Activate devices.";
    public const string UNKNOWNACTIONMESSGAE = "Possible reasons for this error include:  This processor for this device is not connected.  This device is stuck in boot mode.";
    public const string HARDWAREFAILUREACTIONMESSAGE = "Refer to troubleshooting tips for ballasts and drivers.";
    public const string LAMPFAILUREACTIONMESSAGE = "Please refer troubleshooting information as follows:  For pre-mature lamp  failure.  For lamps not striking.  For lamps that turn off quickly.";
    public const string NOTADDRESSEDACTIONMESSAGE = "Activate and address ballasts.";
    public const string MIAACTIONMESSAGE = "Possible reasons for this status include:  This ballast has become disconnected from the link.  The ballast controller is not connected.";

    public const string EXPORTTIMEHEADER = "Export Time";
    public const string EXPORTTYPEHEADER = "Export Type";
    public const string VERIFYDEVICESHEADER = "Verify Devices";
    public const string VERIFYBALLASTSHEADER = "Verify Ballasts";
    public const string VERIFYSENSORSHEADER = "Verify Sensors";
    public const string VERIFYCLEARCONNECTTYPEXHEADER = "Verify Clear Connect Type X Devices";
    public const string VERIFYCLEARCONNECTTYPEAHEADER = "Verify Clear Connect Type A Devices";
    public const string PROCESSORSUMMARYHEADER = "Processor Summary";
    public const string STATUSESINCLUDEDHEADER = "Statuses included";

    /// <summary>
    /// Status names joined by " : " into one display string per report kind. The sets differ: for
    /// example, only ballasts list Hardware Failure and MIA, and only Type X lists Newer Firmware
    /// Available.
    /// </summary>
    public const string DEVICESTATUSES = "Connected : Not Responding : Not Activated : Not in Database : Unknown : Firmware Upgrade";
    public const string SENSORSTATUSES = "Connected : Not Responding : Not Activated : Not Assigned : Unknown";
    public const string VERIFYCLEARCONNECTTYPEXSTATUSES = "Connected : Not Responding : Not Activated : Newer Firmware Available";
    public const string BALLASTSTATUSES = "Connected : Hardware Failure : Lamp failure : Not Addressed : MIA";

}
