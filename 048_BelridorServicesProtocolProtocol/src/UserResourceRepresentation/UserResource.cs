/*
 * Defines the user-side protocol codes: which client application sends a request and which kind of
 * secret it uses, where a setting belongs, directory and user commands with their parameter kinds,
 * the feature permissions a user can hold, and user roles. Each ApplicationIds member carries an
 * AuthorizationSecretType attribute, which links the application to an AuthorizationSecretTypes
 * value. Every member has an explicit number, so adding or moving members leaves existing codes
 * unchanged.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    using System;
    using System.Runtime.Serialization;


    /// <summary>
    /// Index of the application which is making a request. Used
    /// to distinguish/route requests sent by using Encrypted Web Socket "pass thru".  QAdmin requests using
    /// "pass thru" are treated differently than QCP requests using "pass thru".
    /// </summary>
    [DataContract]
    [Flags]
    public enum ApplicationIds
    {
        /// <summary>
        /// Zero means no application. Because QAdmin starts at 0x0001 &lt;&lt; 1 = 2, bit 0 (value
        /// 1) of this Flags enum is unused.
        /// </summary>
        None = 0,
        [AuthorizationSecretType(AuthorizationSecretTypes.Password)]
        QAdmin = 0x0001 << 1,
        /// <summary>
        /// The attribute links QControlPlus with Passcode. Its value is 0x0001 &lt;&lt; 24 =
        /// 16777216, a single bit far above QAdmin's 2, so the two can be combined with | without
        /// overlap.
        /// </summary>
        [AuthorizationSecretType(AuthorizationSecretTypes.Passcode)]
        QControlPlus = 0x0001 << 24,
    }

    /// <summary>
    /// With Flags, one value can hold both secret kinds, so check for a kind by testing bits rather
    /// than by comparing for equality.
    /// </summary>
    [Flags]
    public enum AuthorizationSecretTypes
    {
        None = 0,
        Password = 1 << 0,
        Passcode = 1 << 1,
        /// <summary>
        /// Password (1) | Passcode (2) = 3, so HasFlag succeeds on this value for either single
        /// kind.
        /// </summary>
        PasswordAndPassocde = Password | Passcode
    }

    /// <summary>
    /// This corresponds to the UI placement of a setting. "Network" is ambiguous, but implies the most
    /// important settings the user has (all lumes, for instance. "Application" is the next, and implies
    /// the user cares less than "Network" (such as a setting that is on a specific page), and "MyBelridor"
    /// is least since its a setting for the specific account.
    /// </summary>
    [DataContract]
    public enum ContextType
    {
        /// <summary>
        /// Not marked Flags, so a setting has exactly one context. The numbers do not follow the
        /// importance order in the summary: Network, the most important, is 2 and Application is 1.
        /// Do not rank contexts by comparing their values.
        /// </summary>
        Unknown = 0,
        Application = 1,
        Network = 2,
        MyBelridor = 3,
    }

	public enum DirectoryCommandType
	{
		Unknown = 0,
		UserSearch = 0x0001 // search for users
	}

    /// <summary>
    /// Feature permissions form one flat list numbered 0 through 92 with no gaps. The parent and
    /// child grouping shown by indentation and regions exists only in the layout, because no value
    /// encodes its parent, so any hierarchy has to be kept by the code that uses these values.
    /// </summary>
    [DataContract]
    public enum FeatureType
    {
        Unknown = 0,
        
        #region Administration

        /// <summary>
        /// Each group heading, such as Administration, Lights or Shades, is itself a member whose
        /// value is one below its first child. For example, Administration is 1 and its children
        /// run 2 to 9.
        /// </summary>
        Administration = 1,
            User_Profile = 2,
            User_Area_Association = 3,
            User_Feature_Access = 4,
            Back_Up = 5,
            Publish = 6,
            Processor_Update_Wizard = 7,
            Green_Glance_Configuration = 8,
            Email_Configuration = 9,

        #endregion

        #region Control & Monitoring

        Control_Monitoring = 10,

        // Lights
            Lights = 11,
                ViewLightActivityReport = 12,
                ControlLights = 13,
                RenameZonesAndScenes = 14,
                EditLightingScenes = 15,

        // Shades
            Shades = 16,
                ControlShades = 17,
                RenameShadegroupsAndPresets = 18,
                EditShadesPresets = 19,

        // Hyperion
            EnableDisableHyperion = 20, // A lamp feature, but goes with hyperion, so is here for convenience
            EditHyperionsettings = 21,

        // Occupancy
            Occupancy = 22,
                ViewOccupancyStatus = 23,
                ViewOccupancyHistoryReport = 24,
                EnableDisableOccupancy = 25,
                ChangeSettings = 26,        // Not actually part of occupancy.

        // Daylighting
            Daylighting = 27,
                ViewDaylightingStatus = 28,
                EnableDisableDaylighting = 29,
                AdjustTargetSetpointAdvancedOptions = 30,
            /// <summary>
            /// Timeclock and its children, 31 to 40, are indented at the level of Daylighting, not
            /// under it.
            /// </summary>
            Timeclock = 31,
                ViewEvents = 32,
                EnableDisableEvent = 33,
                CreateNewEvent = 34,
                EditExistingEvent = 35,
                TestExistingEvent = 36,
                DeleteExistingEvent = 37,
                EnableDisableSchedule = 38,
                CreateNewSchedule = 39,
                DeleteExistingSchedule = 40,
        Energy = 41,
            ViewReports = 42,
            CreateCustomReports = 43,
        AlertsAndDiagnostics = 44,
            ViewAlerts = 45,
            ConfigureAlerts = 46,
        QadminDesktop = 47,
            AccessToDesktopApp = 48,
            Update_Device_Firmware = 49,
            Update_Ballast_Firmware = 50,
            Tuning = 51,
            AdjustTuningLevels = 52,
            Setup_Alerts = 53,
            Notification_Settings = 54,
            Reports = 55,
            AreaAccess = 56,
            AutomaticallyGetAccessToAllAreas = 57,
        QuickActions = 58,
            CreateQuickActions = 59,
            ActivateQuickActions = 60,
        BallastReplacement = 61,
            View_Dali_Emergency_Status = 62,
            AccessToBallastReplacementScreen = 63,
        // Load Shed
        LoadShed = 64,
            ViewLoadShedGoalOnEnergyGraphs = 65,
            ConfigureLoadShed = 66,
            EnableDisableLoadShed = 67,

        OtherReports = 68,
            ViewSystemActivityReport = 69,
            ViewLampFailureReport = 70,

        #endregion

        #region Project Settings

        ProjectSettings = 71,
            AccessToProjectSettings = 72,
            UserManagement = 73,
                ChangeAccountPassword = 74,
                CreateNewAccount = 75,
                EditExistingAccount = 76,
                DeleteExistingAccount = 77,
            Variable = 78,
                ChangeState = 79,
            LampSettings = 80,
                ViewLampSettings = 81,
                PreWarningTime = 82,
                LifeExpectancy = 83,
                LockUnlockControls = 84,
                OpenCloseWalls = 85,
                ViewHyperionSettings = 86,
                TestHyperionEvents = 87,
                ReviewLocationSettingsHyperion = 88,
                ReviewLocationSettingsTimeclock = 89,
                ViewAreaSettings = 90,
                ManageSpaceType = 91,
                /// <summary>
                /// ViewState is the highest value, 92. A feature appended after it would take 93 to
                /// keep the numbering contiguous.
                /// </summary>
                ViewState = 92,
            #endregion
        }
        
    public enum UserCommandParameterType
    {
        Unknown = 0,

        GraphicalRegion = 0x0001,
        User = 0x0001 << 1,
    }

    public enum UserCommandType
    {
        Unknown = 0,

        /// <summary>
        /// Resolves all the leaf descendant areas under a given graphical region
        /// </summary>
        GetLeafAreasForGraphicalRegion = 1,

        /// <summary>
        /// Return the graphical regions where user has access to all areas (full access) 
        /// </summary>
        GetGraphicalRegionsWhereUserHasAccessToAllAreas = 2,

        AddUser = 3,

        AddMappedUsers = 4,

        UpdateMappedUsers = 5,

        GetUnmappedUsers = 6,

        GetUserPreferencesForMultipleUsers = 7,

        AddUserPreferencesForMultipleUsers = 8,

    }

    [DataContract]
    public enum UserRoleType
    {
        /// <summary>
        /// Admin is zero, which is the default of any UserRoleType field that is never assigned, so
        /// an unset role reads as Admin. The other roles step 1, 2 and 4, and 3 has no name.
        /// </summary>
        Admin = 0x0000,
        Regular = 0x0001,
        Limited = 0x0002,
        Monitor = 0x0004
    }

}
