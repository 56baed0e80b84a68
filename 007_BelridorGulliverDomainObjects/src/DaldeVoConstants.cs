/*
 * Holds the fixed strings the usage-tracking service sends: event names (Event_ prefix), property
 * keys attached to events (EventProperty_ prefix) and a few property values (EventValue_ and
 * Project_ prefixes). Being const, each string is compiled into every assembly that reads it, so
 * an edited text takes effect only once those assemblies are rebuilt. The text, not the C# name,
 * is what gets recorded, so renaming a constant is harmless. Editing its text starts a new series
 * under a different key, apart from data already gathered under the old text.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// string constants for Tracking Service
    /// </summary>
    public static class DaldeVoConstants
    {
        /// <summary>
        /// Eventproperty place id
        /// </summary>
        public const string EventProperty_PlaceId                               = "Place ID";
        /// <summary>
        /// eventproperty userriference id
        /// </summary>
        public const string EventProperty_UserReferenceId                       = "User Reference ID";
        /// <summary>
        /// event property userhosr email
        /// </summary>
        public const string EventProperty_UserEmailHost                         = "Email Host";
        /// <summary>
        ///event property project type
        /// </summary>
        public const string EventProperty_ProjectType                           = "Project Type";

        /// <summary>
        /// is used for DBConsistencyCheck
        /// </summary>
        public const string DatabaseIntegirty_Check                             = "Database Integirty Check";
        /// <summary>
        /// Time taken to complete the DBConsistencyCheck
        /// </summary>
        public const string DatabaseIntegirty_Check_TimeTaken                   = "Time taken";
        /// <summary>
        /// Issue type is used for Tracking Service for DBConsistencyCheck
        /// </summary>
        public const string DatabaseIntegirty_IssueType                         = "Issue Type";
        /// <summary>
        /// Fix Status is used for Tracking Service for DBConsistencyCheck
        /// </summary>
        public const string DatabaseIntegirty_FixStatus                         = "Fix Status";

        /// <summary>
        /// Event property Artifact Id
        /// </summary>
        public const string EventProperty_ArtifactId                            = "Artifact ID";
        /// <summary>
        /// Project Filebased
        /// </summary>
        public const string Project_FileBased                                   = "FileBased";
        /// <summary>
        /// Project placefirst
        /// </summary>
        public const string Project_PlaceFirst                                  = "PlaceFirst";
        /// <summary>
        /// IsRegion property is false
        /// </summary>
        public const string Event_IsRegionpropertyisfalse = "IsRegion property is false";

        /// <summary>
        /// Property key whose value describes areas. It follows the same EventProperty_ convention
        /// as the keys above, so editing this text changes the key that reports read.
        /// </summary>
        public const string EventProperty_AreaDetails                           = "Area Details";
        /// <summary>
        /// Event name recorded each time the canvas view is opened. The name is a plain sentence
        /// rather than an identifier, so keep its spacing and case exactly as written.
        /// </summary>
        public const string Event_CanvasViewOpened                              = "Canvas view opened";
        /// <summary>
        /// Event name for a floor plan upload. It is a separate event from the canvas-view event
        /// above, so the two can be counted on their own.
        /// </summary>
        public const string Event_FloorPlanUploaded                             = "Floor plan uploaded";
        /// <summary>
        /// Event name for drawing an area on the canvas. Its constant name and its text differ in
        /// wording, so search by the text when matching recorded data.
        /// </summary>
        public const string Event_AreaDrawnInCanvas                             = "Area drawn onto the canvas";
        /// <summary>
        /// Event name recorded when the system layout report is generated.
        /// </summary>
        public const string Event_SystemLayoutReportGenerated                   = "System layout report generated";
        /// <summary>
        /// Event name whose text is "Natural Light Optimization Used" while the constant is named
        /// for offset data. The next two keys are also named NLO, which ties them to this event by
        /// name.
        /// </summary>
        public const string Event_NLOOffsetData                                 = "Natural Light Optimization Used";
        /// <summary>
        /// Property key whose C# name describes default offsets; its EventProperty_ prefix marks it
        /// as a key, not as an event of its own.
        /// </summary>
        public const string EventProperty_NLODefaultOffsetsUsed                 = "Default Offsets Used";
        /// <summary>
        /// Property key whose C# name describes non-default offsets; it is kept as a distinct
        /// string from the default-offsets key so the two are never merged.
        /// </summary>
        public const string EventProperty_NLONonDefaultOffsetsUsed              = "Non Default Offsets Used";

        /// <summary>
        /// Project Guid
        /// </summary>
        public const string EventProperty_ProjectGUID = "Project GUID";

        /// <summary>
        /// Event Property Tape Light Assistant Link clicked by user
        /// </summary>
        public const string Event_TapeLightAssistantLinkClicked = "TapeLightAssistant link clicked by user";

        /// <summary>
        /// Event Property Error Response Contained Invalid Url
        /// </summary>
        public const string Event_ErrorResponseContainedInvalidUrl = "Error Response Contained Invalid Url";

        /// <summary>
        /// Event Property for Url
        /// </summary>
        public const string EventProperty_Url = "Url";

        /// <summary>
        /// Tracker Code
        /// </summary>
        public const string EventProperty_TrackerCode = "Tracker Code";

        /// <summary>
        /// Event Property for ProcessorId
        /// </summary>
        public const string EventProperty_ProcessorId = "Processor Id";

        /// <summary>
        /// Event Property for ProcessorIPAddress
        /// </summary>
        public const string EventProperty_ProcessorIPAddress = "Processor IP Address";

        /// <summary>
        /// Event Property for EventProperty_Timestamp
        /// </summary>
        public const string EventProperty_Timestamp = "Timestamp";

        /// <summary>
        /// Event Property for Error Details
        /// </summary>
        public const string EventProperty_ErrorDetails = "Error Details";

        /// <summary>
        /// Event Property for ProcessorLogs Upload Failure
        /// </summary>
        public const string EventProperty_ProcessorLogsUploadFailure = "Processor Logs Upload Failure";

        /// <summary>
        /// Event Value for Tracker Code being empty
        /// </summary>
        public const string EventValue_NoTrackerCode = "No tracker code";

        /// <summary>
        /// Event Value for Show All Devices Enabled
        /// </summary>
        public const string Event_ShowAllDevicesEnabled = "Show All Devices Enabled";

        /// <summary>
        /// Event Value for country code
        /// </summary>
        public const string EventProperty_CountryCode = "Country Code";

        /// <summary>
        /// Event Value for Add Interface to SwitchLegs
        /// </summary>
        public const string Event_PostConversion_AddInterfacetoSwitchLegs = "PostConversion | AddIntefacetoSwitchLegs";
    }
}
