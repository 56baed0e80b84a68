/*
 * Written for the build (the generated registry is not in the first commit): PopulateInfoDictionary, which
 * WriterInfo's static constructor calls, registers each object type whose domain class writes itself. The
 * entries were generated from the classes' WriteProperties (with the base classes, the write methods they call
 * and the property objects they hand the writer to): the object types that CacheLoader loads, with the class
 * that writes them, and the other classes that write themselves under an ObjectType of their own; the types that
 * a reader hands CacheLoader (the open's load list, the rules' and conversions' loads) share their class's item and
 * its case in CacheLoader's switch, and the visited types no object carries get the processor-only row (no procedure:
 * DBWriter finds the row, CacheLoader returns at once). Each class's
 * item names its stored procedures in the form the code calls (ins_, del_, upd_, sel_...All; a class that
 * writes several object types passes the type to its select-all procedure), and maps each property, under the
 * name the class writes it, to the parameter of that name; the other types of a class, and the derived types
 * that write nothing of their own, reuse its item. The SQL Server schema and these procedures are not in the
 * first commit, and no type names a procedure for the objects that need transfer.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class WriterInfo
    {
        /// <summary>
        /// Registrations here take three shapes. A five- or six-argument AddWriterInfoItem call
        /// names one ObjectType and its insert, delete, update and select-all procedures, and its
        /// return value goes straight into Properties, so the listed names land on that item. A
        /// two-type call pairs a second ObjectType with a type registered earlier, naming no
        /// procedures and no properties. A (type, false, WrittenTo.Processor) call names neither.
        /// Every pairing here comes after the Properties call for its first type, and the two
        /// processor-only rows come last.
        /// </summary>
        private static void PopulateInfoDictionary()
        {
            // Project names its four procedures after the type and passes no sixth argument.
            // Properties routes two of its names to the processor only,
            // AnnualMaintenanceVisit_Processor and Guid_Processor, because they end in
            // "_Processor". Guid_Database and DBBuild match neither suffix and go to both targets,
            // for example as "@Guid_Database". The name "ProjectType" also matches no suffix,
            // because the check looks only at the end of each string.
            Properties(AddWriterInfoItem(ObjectType.Project, "ins_Project", "del_Project", "upd_Project", "sel_ProjectAll"),
                "AddOnServiceTypeID", "AlternateAmperage", "AlternateVoltage", "AnnualMaintenanceVisit",
                "AnnualMaintenanceVisit_Processor", "BACNetScaleFactor", "CurrentIntegrationIdTemplateType",
                "DatabaseRevision", "DateOfRequest", "DBBuild", "DBMajor", "DBMinor", "DesignRevision",
                "DocumentRevision", "GUIBuild", "Guid_Database", "Guid_Processor", "GUIMajor", "GUIMinor",
                "GUIRevision", "HoursLogged", "Id", "IsConnectEnabled", "IsDemoProject", "IsNetworkByBelridor",
                "IsProcessorAutoFirmwareUpgradeEnabled", "IsProratedYearsSelected", "LastTweakTimestamp", "Latitude",
                "LineFrequency", "LoggingEndTime", "Longitude", "MaintenanceAndServiceDuration",
                "MaintenanceAndServicePlanID", "MostCommonAmperage", "MostCommonVoltage", "MyProjectsGuid",
                "MyProjectsModifiedAtTimeStamp", "MyProjectsProjectId", "MyProjectsRequestId",
                "MyProjectsSolutionOptionGuid", "Name", "ObjectType", "ParentId", "ParentType", "PlaceFirstSystemName",
                "ProductType", "ProjectPhase", "ProjectType", "ReCalculateDeviceNumbering", "RequestReplyDate",
                "RFIID", "RfProductFrequency", "SelectedCityName", "SelectedStateID", "ServiceResponseTimeID",
                "SortOrder", "SuppressNotificationsForUnactivatedDevices", "SwitchCommand", "TemperatureUnits",
                "TimeZoneID", "TransformerPlug", "UserID", "WarrantyDurationMapID", "WhereUsedId", "Xid");
            // No Domain name ends in "ForProcessor" or "_Processor" in any casing, so every entry
            // takes the two-argument AddPropertyInfo path. NextObjectId becomes parameter
            // "@NextObjectId". TimeZoneString keeps its exact spelling as well, because Properties
            // only prefixes "@" and never rewrites case or trims a suffix.
            Properties(AddWriterInfoItem(ObjectType.Domain, "ins_Domain", "del_Domain", "upd_Domain", "sel_DomainAll"),
                "AfterHoursTimeout", "BaseAddress", "DaliEmergencyDurationTestTimeout",
                "DaliEmergencyFunctionTestTimeout", "DaliEmergencyProlongTime", "DatabaseRevision",
                "DaylightingAlwaysEnabled", "DaylightingPropertiesDefinitionLevel", "DaylightingToOff",
                "DesignRevision", "DurationTestRecurrence", "EcoSystemLimitedRestrike", "FailureNotificationDelay",
                "FunctionTestRecurrence", "GracePeriod", "Id", "IsBACNetSettingEnabled",
                "IsEmergencyGroupDefinitionAutomatic", "Latitude", "Longitude", "Name", "NeedsTransfer",
                "NextObjectId", "ObjectType", "OccGroupsWithGlobalValues", "OccupiedLevel", "ParentId", "ParentType",
                "PreCondition", "SeenzaCompatibilityMode", "SensorTimeout", "SortOrder", "StopQSShadesIfMoving",
                "TimeZoneString", "UnoccupiedLevel", "WarningLevelTimeout", "WhereUsedId");
            // Area has exactly one processor-only name, SquareFeet_Processor; plain SquareFeet
            // goes to both targets. PROCESSOR_ASSIGNED_ID starts with PROCESSOR but ends in "_ID",
            // so it matches neither test and is written to both. The upper-case names, such as
            // BACNET_INSTANCE_ID, become parameters like "@BACNET_INSTANCE_ID" with their case
            // unchanged.
            Properties(AddWriterInfoItem(ObjectType.Area, "ins_Area", "del_Area", "upd_Area", "sel_AreaAll"),
                "AreaType", "AssociatedAreaTemplateId", "AssociatedGraphicalFloorplanId", "BACNET_INSTANCE_ID",
                "COMMUNICATIONMASTER_DEVICE_ID", "COMPONENT_NUMBER_IN_COMMUNICATION_MASTER", "CustomSortOrder",
                "DatabaseRevision", "DAYLIGHTING_CONTROL", "DAYLIGHTING_GROUP_ASSIGNED_ID", "DaylightingDesignType",
                "DAYTIME_DAYLIGHT_COMMISIONING_DONE", "DesignRevision", "FullOnContribution", "GoalLoadShedAmount",
                "Guid", "HierarchyLevel", "HyperionSettings", "Id", "INTEGRATION_CMD_SYSTEM", "IntegrationId",
                "IS_DAYTIME_DAYLIGHTING_ALWAYS_ENABLED", "IsLeaf", "IsPartitioned", "IsPartitionedSubArea", "IsRegion",
                "LoadShedAllowed", "MasterProcessorId", "MinimumLightLevel", "MultiplierCount", "Name",
                "NaturalLightOptimizerID", "NEEDS_TO_READ_BACK_FROM_OBLANIA", "NIGHTTIME_DAYLIGHT_COMMISIONING_DONE",
                "NIGHTTIME_LIGHTS_EQUAL_EMERGENCY", "ObjectActivationState", "ObjectType", "OCCUPANCYCONTROLTYPE",
                "OccupancyGroupAssignedToID", "OUTDOOR_DAYLIGHTING", "ParentId", "ParentType", "PartitionType",
                "PROCESSOR_ASSIGNED_ID", "QuickTestTimeStamp", "SortOrder", "SquareFeet", "SquareFeet_Processor",
                "TARGET_GROUP_ID", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "UserUniqueID", "WhereUsedId", "Xid");
            // SpaceType spells its parent key "ParentID" where Domain and Area use "ParentId", and
            // the parameter follows each list's spelling ("@ParentID" here). Because the parameter
            // name is built straight from the string, renaming a property means changing the entry
            // in this list as well. None of these names ends in a processor suffix.
            Properties(AddWriterInfoItem(ObjectType.SpaceType, "ins_SpaceType", "del_SpaceType", "upd_SpaceType", "sel_SpaceTypeAll"),
                "Color", "DatabaseRevision", "DesignRevision", "Id", "Name", "NeedsTransfer", "ObjectType", "ParentID",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // Riser maps only ten names and, unlike most entries, lists neither ObjectType nor
            // ParentType. The item therefore gets no mapping for either of them from this file.
            // Every name here is written to both targets.
            Properties(AddWriterInfoItem(ObjectType.Riser, "ins_Riser", "del_Riser", "upd_Riser", "sel_RiserAll"),
                "ColorInfoID", "DatabaseRevision", "DesignRevision", "Id", "IsUnspecifiedRiser", "Label", "Name",
                "ParentId", "SortOrder", "WhereUsedId");
            // AreaGroup's eleven names all take the default two-argument path. GroupType and
            // IsActive, for instance, become "@GroupType" and "@IsActive".
            Properties(AddWriterInfoItem(ObjectType.AreaGroup, "ins_AreaGroup", "del_AreaGroup", "upd_AreaGroup", "sel_AreaGroupAll"),
                "DatabaseRevision", "DesignRevision", "GroupType", "Id", "IsActive", "Name", "ObjectType", "ParentId",
                "ParentType", "SortOrder", "WhereUsedId");
            // SwitchLegController passes true as a sixth argument, and twelve pairing calls below
            // name it as their first type. Its property list has no processor suffix, so all of
            // its names, OutputNumber and PowerBoosterChainCount among them, go to both targets.
            Properties(AddWriterInfoItem(ObjectType.SwitchLegController, "ins_SwitchLegController", "del_SwitchLegController", "upd_SwitchLegController", "sel_SwitchLegControllerAll", true),
                "AccessoryControlType", "AssignedSwitchLegID", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "DaliEmergencyTestGroupId", "DatabaseRevision",
                "DesignRevision", "DimmingCurveType", "Id", "IsInvalidLoadInterfaceSolution", "IsSpare", "Name",
                "ObjectType", "OutputNumber", "ParentId", "ParentType", "PowerBoosterChainCount",
                "PowerBoosterModelInfoId", "RaiseLowerConfiguration", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // This call and the eleven after it each give SwitchLegController as the first type
            // and a second type, with no procedure names and no Properties call. None of the
            // twelve types, from TemplateSwitchLegController to VenetianBlindSwitchLegController,
            // gets a property list of its own anywhere in this method.
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.TemplateSwitchLegController);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.TemplatePico);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.TemplateRemotePico);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.TemplateSpaceVariableDevice);
            // TLinkTester is paired with SwitchLegController, not with TLinkSegment or Link. It
            // therefore follows the SwitchLegController registration rather than the ins_TLink or
            // ins_Link procedure names.
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.TLinkTester);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.HVACSwitchLegController);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.MotorSwitchLegController);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.ShadeTopSwitchLegController);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.ShadeBottomSwitchLegController);
            // DaliEmergencySwitchLegController joins the SwitchLegController group.
            // ChannelSwitchLegController and RemoteSwitchLegController do not: each has a
            // Properties registration of its own further down.
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.DaliEmergencySwitchLegController);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.ShadeSwitchLegController);
            AddWriterInfoItem(ObjectType.SwitchLegController, ObjectType.VenetianBlindSwitchLegController);
            // ControlStation sends ColorInfoId_Processor to the processor only. ColorInfoId,
            // CustomFaceplateModelNumber and the rest are written to both targets. This entry has
            // no sixth argument, and nothing else in the method is paired with ControlStation.
            Properties(AddWriterInfoItem(ObjectType.ControlStation, "ins_ControlStation", "del_ControlStation", "upd_ControlStation", "sel_ControlStationAll"),
                "BoxNumber", "ColorInfoId", "ColorInfoId_Processor", "CustomFaceplateModelNumber", "CustomSortOrder",
                "DatabaseRevision", "DesignRevision", "Guid", "HasTranslucentCover", "Id", "Name", "ObjectType",
                "ParentId", "ParentType", "PicoAdapterKitRequired", "ShadeGroupCount", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UsePicoPedestal", "WhereUsedId",
                "Xid");
            // The Dimmer type uses the ControlStationDevice procedures and passes true. Only
            // AssociatedTemplateId_Processor and RS232Parameters_Processor go to the processor
            // alone. Near misses stay on both targets: AddressOfSystemInDomainProc ends in "Proc",
            // and ProcessorAddress and ProcWhiteListDuringLastEsclation only start with those
            // letters. Pairs such as ModelInfoID/ModelInfoId and ParentID/ParentId are two
            // separate strings, and the loop adds each as its own parameter.
            Properties(AddWriterInfoItem(ObjectType.Dimmer, "ins_ControlStationDevice", "del_ControlStationDevice", "upd_ControlStationDevice", "sel_ControlStationDeviceAll", true),
                "AddressOfProcessorInSystem", "AddressOfSystemInDomain", "AddressOfSystemInDomainProc",
                "AlternateDNSAddress", "AppliedEngravingType", "AssignedFixtureID", "AssignedPoEPortConnectableID",
                "AssociatedFixtureAssignmentID", "AssociatedTemplateId", "AssociatedTemplateId_Processor",
                "AutoAssignDevices", "BacklightLevel", "BACNetId", "BaudRate", "ColorInfoId", "Comments",
                "CommunicationsMasterDeviceID", "CommunicationsMasterDeviceType", "CustomButtonKitModelNumber",
                "CustomControlData", "DatabaseRevision", "DefaultGateway", "Description", "DesignRevision",
                "DeviceClass", "DeviceType", "DHCPEnabled", "DisplayName", "GangPosition", "GatewayProcessorID",
                "Guid", "HardwareModelSolutionId", "HardwareRevision", "HttpsProxyHostname", "HttpsProxyPort", "Id",
                "InputReceived", "IntegrationID", "IPAddress", "IsAuto", "IsBACnetEnabled",
                "IsConnectedToBuildingNetwork", "IsEmergencyController", "IsHttpsProxyEnabled", "IsManuallyProgrammed",
                "IsSceneSaveEnabled", "IsSocksProxyEnabled", "IsUserDefined", "IsUsingV2Certificate",
                "IsXidUsedForCloudSyncing", "KeypadEcpAddress", "LastIssuedComponentNumber", "LinkNumber", "LoobKey",
                "MacAddress", "MaestroDeviceType", "MasterSliderID", "ModelInfoID", "ModelInfoId", "ModelIsLocked",
                "ModelNumber", "MulticastAddress", "Name", "Notes", "NumberOfComponents", "NumberOfFinsBroken",
                "NumberOfFixtures", "ObjectActivationState", "ObjectType", "OrderOnCommunicationLink", "OutputNumber",
                "ParentID", "ParentId", "ParentPoESwitchID", "ParentType", "PersonalizationID",
                "PoEPortConnectableObjectType", "PortNumber", "Position", "PowerPanelModelSolutionId",
                "PowerSupplyModelInfoId", "PowerSupplyOutputAssignedToID", "PreferredDNSAddress", "ProcessorAddress",
                "ProcessorAssignedViaEthernet", "ProcessorCertificate", "ProcessorSystemAssignedTo",
                "ProcessorSystemAssignedToId", "ProcWhiteListDuringLastEsclation", "ProgrammingId", "QuickTestStatus",
                "RequiresBackBox", "RequiresPicoPedestal", "RequiresReplacementKey", "RequiresThirdPartySwitch",
                "RequiresTranslucentLid", "RFDeviceSlot", "RisEcpAddress", "RS232ConnectionType",
                "RS232Parameters_Processor", "SerialNumber", "SerialNumberAsString", "SerialNumberState",
                "ShadeGroupCount", "ShowWarning", "SocksProxyHostname", "SocksProxyPort", "SortOrder", "SubnetMask",
                "SubsystemActivationStatus", "SubsystemCertificate", "SubsystemCertificateV2", "SubSystemPrivateKey",
                "SubSystemPrivateKeyV2", "SystemID", "TcpAddress", "TcpPort", "TcpPrivateIPOnly", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueLocalIPv6NetworkAddress",
                "UseLensMaskingKit", "UseRecessedMountingBracket", "UseTcpConnection", "WhereUsedId", "Xid");
            // This call and the six after it hang MainRepeater, PowerSupply, IPInterface, Router,
            // DMXControlStationDevice, LoadControlStationDevice and ControlStationDevice on
            // Dimmer. ControlStationDevice therefore ends up with the procedure names that already
            // carry its own name.
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.MainRepeater);
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.PowerSupply);
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.IPInterface);
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.Router);
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.DMXControlStationDevice);
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.LoadControlStationDevice);
            // The ControlStationDevice type is paired here. ReceptacleControlStationDevice and
            // SliderControlStationDevice get separate registrations later, each with its own
            // procedures and the same property list as Dimmer.
            AddWriterInfoItem(ObjectType.Dimmer, ObjectType.ControlStationDevice);
            // Fixture passes true and has the longest split between processor-only and shared
            // names. Names such as BeamID_Processor, CurrentSpeed_PROCESSOR and
            // WindowWidth_PROCESSOR go to the processor alone, because the "_Processor" test
            // ignores case. ShadeType_PROCESSOR and ShadeType_Processor both match, so each is
            // added as a processor-only parameter with its own spelling. The plain ShadeType is
            // written to both targets. The same list appears again for BelridorFixture,
            // EcosystemEmbeddedFixture, LSIFixture, LedClassicFixture, LedFixture and
            // ShadeFixture.
            Properties(AddWriterInfoItem(ObjectType.Fixture, "ins_Fixture", "del_Fixture", "upd_Fixture", "sel_FixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // This call and the ten after it pair DeprecatedFixture through FIXTURE_LIMELIGHT with
            // Fixture, adding no properties and no procedure names. The other fixture-style types
            // in this file each come with a Properties call of their own instead.
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.DeprecatedFixture);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.DeprecatedFixture_DimmableDriver);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.DimmableDriver);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.ColorPreference);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.Scheme);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.LoadedFixture);
            // SmartLamp joins Fixture here, while SmartLampController and LinearSmartLamp are
            // paired with SmartLampBase further down. Types with similar names can therefore land
            // on different procedures.
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.SmartLamp);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.EmitterChannel);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.LimelightFixture);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.BELRIDOR_LIMELIGHT_FIXTURE);
            AddWriterInfoItem(ObjectType.Fixture, ObjectType.FIXTURE_LIMELIGHT);
            // FixtureAssignment has no processor suffix in its list. AssignedFixtureID and
            // NumberOfFixtures, for example, become "@AssignedFixtureID" and "@NumberOfFixtures",
            // written to both targets.
            Properties(AddWriterInfoItem(ObjectType.FixtureAssignment, "ins_FixtureAssignment", "del_FixtureAssignment", "upd_FixtureAssignment", "sel_FixtureAssignmentAll"),
                "AssignedFixtureID", "DatabaseRevision", "DesignRevision", "Id", "Name", "NumberOfFixtures",
                "ObjectType", "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // SwitchLeg passes true. Its eight processor-only names are the _PROCESSOR/_Processor
            // twins of AbsoluteMaximumLevel, AbsoluteMinimumLevel, ElectronicBypassLevel, HighEnd,
            // LoadType, LowEnd, ManualOverrideLevel and ProgrammedOffLevel. Their plain
            // counterparts are written to both targets. ShadeSwitchLeg later repeats this list and
            // adds further _PROCESSOR names.
            Properties(AddWriterInfoItem(ObjectType.SwitchLeg, "ins_SwitchLeg", "del_SwitchLeg", "upd_SwitchLeg", "sel_SwitchLegAll", true),
                "AbsoluteMaximumLevel", "AbsoluteMaximumLevel_PROCESSOR", "AbsoluteMinimumLevel",
                "AbsoluteMinimumLevel_PROCESSOR", "AFCI", "AssociatedZoneId", "BallastInterfaceID", "BurnInTime",
                "CalibrationPoint", "CloseLimit", "ControllableOutputNumber", "ControllerID", "ControllerType",
                "DatabaseRevision", "DaylightingDesignType", "DesignRevision", "ELCDModelInfoID",
                "ElectronicBypassLevel", "ElectronicBypassLevel_PROCESSOR", "EmergencyLevel", "EmergencyModeType",
                "Fabric", "Feed", "Fullness", "Gain", "GainGroupId", "GraphicalData", "HighEnd", "HighEnd_PROCESSOR",
                "Id", "InrushDelay", "IntegrationId", "IsNightLight", "LampLifeExpectancy", "LampPreWarningTime",
                "LampRunHoursThreshold", "LastValidatedTime", "LoadType", "LoadType_Processor", "LowEnd",
                "LowEnd_PROCESSOR", "ManualOverrideLevel", "ManualOverrideLevel_PROCESSOR", "MountType", "Name",
                "NightLightLevel", "ObjectActivationState", "ObjectType", "OpenLimit", "OperatorSideType",
                "OtherShadeDetails", "OutputNumberOnLink", "ParentId", "ParentType", "ProgrammedOffLevel",
                "ProgrammedOffLevel_PROCESSOR", "ShadeOperator", "ShadeType", "ShadeValidationResult", "SideChannels",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId", "WindowCount", "WindowHeight", "WindowWidths", "Xid");
            // Pico, RemotePico, SpaceVariableDevice and DeviceSwitchLeg are paired with SwitchLeg
            // in this call and the three after it. TemplatePico and TemplateRemotePico were paired
            // with SwitchLegController instead.
            AddWriterInfoItem(ObjectType.SwitchLeg, ObjectType.Pico);
            AddWriterInfoItem(ObjectType.SwitchLeg, ObjectType.RemotePico);
            AddWriterInfoItem(ObjectType.SwitchLeg, ObjectType.SpaceVariableDevice);
            AddWriterInfoItem(ObjectType.SwitchLeg, ObjectType.DeviceSwitchLeg);
            // Zone passes true. Ten names go to the processor only: the _PROCESSOR forms of
            // Cool1Power, Cool2Power, EmergencyHeatPower, FanHighPower, FanLowPower,
            // FanMediumPower, Heat1Power, Heat2Power, Heat3Power and UniqueID. GuidString,
            // ZoneNumber and the other plain names are written to both. HVACZone and
            // PhantomHVACZone repeat this list under procedures of their own.
            Properties(AddWriterInfoItem(ObjectType.Zone, "ins_Zone", "del_Zone", "upd_Zone", "sel_ZoneAll", true),
                "AddressOnLink", "BACNetId", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ControlType", "Cool1Power", "Cool1Power_PROCESSOR",
                "Cool2Power", "Cool2Power_PROCESSOR", "DatabaseRevision", "DesignRevision", "EmergencyHeatPower",
                "EmergencyHeatPower_PROCESSOR", "FanHighPower", "FanHighPower_PROCESSOR", "FanLowPower",
                "FanLowPower_PROCESSOR", "FanMediumPower", "FanMediumPower_PROCESSOR", "GuidString", "Heat1Power",
                "Heat1Power_PROCESSOR", "Heat2Power", "Heat2Power_PROCESSOR", "Heat3Power", "Heat3Power_PROCESSOR",
                "Id", "IntegrationID", "Name", "ObjectActivationState", "ObjectType", "ParentId", "ParentType",
                "RaiseLowerConfiguration", "ShadeGroupAssignedToId", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueID", "UniqueID_PROCESSOR",
                "WhereUsedId", "Xid", "ZoneColorInfo", "ZoneConfiguration", "ZoneDescription", "ZoneLayer",
                "ZoneMasterId", "ZoneNumber", "ZoneType");
            // This call and the eight after it pair DeprecatedZone through ChromaZone with Zone.
            // VenetianBlindZone is not in this run: it is paired with ShadeZone near the end of
            // the method.
            AddWriterInfoItem(ObjectType.Zone, ObjectType.DeprecatedZone);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.ChannelGroup);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.LEDEmitter);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.LoadedEmitter);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.DeprecatedFixtureProgramming);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.DeprecatedZoneProgramming);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.EmitterZone);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.DeviceZone);
            AddWriterInfoItem(ObjectType.Zone, ObjectType.ChromaZone);
            // Sensor passes true. Its processor-only names are IsDefaultGroup_Processor,
            // ObjectTypeForProcessor, OccupancyProgrammingType_Processor, OccupiedLevel_PROCESSOR
            // and UnoccupiedLevel_PROCESSOR. ObjectTypeForProcessor matches the case-sensitive
            // "ForProcessor" test; the other four match the case-ignoring "_Processor" test.
            // ParentID and ParentId are both listed and are added as two parameters.
            Properties(AddWriterInfoItem(ObjectType.Sensor, "ins_Sensor", "del_Sensor", "upd_Sensor", "sel_SensorAll", true),
                "AfterHoursTimeout", "AssociatedTemplateId", "BACNetId", "ColorInfo", "CommunicationsMasterDeviceID",
                "ComponentNumberInCommunicationsMaster", "CustomSortOrder", "DatabaseRevision", "DesignRevision",
                "GracePeriod", "Id", "InputReceived", "IntegrationID", "IRControlGroupID", "IsDefaultGroup",
                "IsDefaultGroup_Processor", "IsFireAlarmInterface", "MasterProcessorId", "ModelInfoID", "Name",
                "Notes", "NumberOfReferences", "ObjectActivationState", "ObjectType", "ObjectTypeForProcessor",
                "OccFlags", "OccupancyGroupAssignedToID", "OccupancyProgrammingType",
                "OccupancyProgrammingType_Processor", "OccupiedLevel", "OccupiedLevel_PROCESSOR", "OneLineNote",
                "OutputNumber", "ParentAreaId", "ParentID", "ParentId", "ParentType", "PowerSupplyOutputAssignedToID",
                "PreCondition", "ProgrammingModelID", "QuickTestStatus", "RefOccGroupDependsOnIDStart",
                "RetripVacancyPeriod", "RollbackEnabled", "SensorConnectionAssignedToID", "SENSORMANUALTIMEOUT",
                "SensorNumber", "SensorTimeout", "SerialNumber", "SerialNumberAsString", "SerialNumberState",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "UnoccupiedLevel", "UnoccupiedLevel_PROCESSOR", "UseLensMaskingKit", "UseRecessedMountingBracket",
                "WarningLevel", "WarningLevelProgrammingModelID", "WarningLevelProgrammingModelObjectType",
                "WarningLevelTimeoutInMinutes", "WhereUsedId");
            // ActivityLevelDetector and HumiditySensor are paired with Sensor.
            // HumiditySensorConnection, by contrast, is paired with SensorConnection further down.
            AddWriterInfoItem(ObjectType.Sensor, ObjectType.ActivityLevelDetector);
            AddWriterInfoItem(ObjectType.Sensor, ObjectType.HumiditySensor);
            // OccupancySensor lists the same names as Sensor but has its own procedures and no
            // sixth argument. Properties splits it the same way: the same five names go to the
            // processor only.
            Properties(AddWriterInfoItem(ObjectType.OccupancySensor, "ins_OccupancySensor", "del_OccupancySensor", "upd_OccupancySensor", "sel_OccupancySensorAll"),
                "AfterHoursTimeout", "AssociatedTemplateId", "BACNetId", "ColorInfo", "CommunicationsMasterDeviceID",
                "ComponentNumberInCommunicationsMaster", "CustomSortOrder", "DatabaseRevision", "DesignRevision",
                "GracePeriod", "Id", "InputReceived", "IntegrationID", "IRControlGroupID", "IsDefaultGroup",
                "IsDefaultGroup_Processor", "IsFireAlarmInterface", "MasterProcessorId", "ModelInfoID", "Name",
                "Notes", "NumberOfReferences", "ObjectActivationState", "ObjectType", "ObjectTypeForProcessor",
                "OccFlags", "OccupancyGroupAssignedToID", "OccupancyProgrammingType",
                "OccupancyProgrammingType_Processor", "OccupiedLevel", "OccupiedLevel_PROCESSOR", "OneLineNote",
                "OutputNumber", "ParentAreaId", "ParentID", "ParentId", "ParentType", "PowerSupplyOutputAssignedToID",
                "PreCondition", "ProgrammingModelID", "QuickTestStatus", "RefOccGroupDependsOnIDStart",
                "RetripVacancyPeriod", "RollbackEnabled", "SensorConnectionAssignedToID", "SENSORMANUALTIMEOUT",
                "SensorNumber", "SensorTimeout", "SerialNumber", "SerialNumberAsString", "SerialNumberState",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "UnoccupiedLevel", "UnoccupiedLevel_PROCESSOR", "UseLensMaskingKit", "UseRecessedMountingBracket",
                "WarningLevel", "WarningLevelProgrammingModelID", "WarningLevelProgrammingModelObjectType",
                "WarningLevelTimeoutInMinutes", "WhereUsedId");
            // TimeClock maps its names with no processor suffix among them. IsSystemTimeclock and
            // UseAdvancedDefaultSchedule, for example, are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.TimeClock, "ins_TimeClock", "del_TimeClock", "upd_TimeClock", "sel_TimeClockAll"),
                "BACNetId", "CatchUpOnPowerUp", "DatabaseRevision", "DayStartTime", "DefaultInitialState",
                "DefaultTimeClockModeId", "DesignRevision", "Guid", "Id", "IntegrationId", "IsSystemTimeclock", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "SortOrder", "TimeClockType",
                "UseAdvancedDefaultSchedule", "WhereUsedId");
            // Schedule links to its owner through ParentTimeClockID rather than ParentId. The
            // parameter is therefore "@ParentTimeClockID", and every name here is written to both
            // targets.
            Properties(AddWriterInfoItem(ObjectType.Schedule, "ins_Schedule", "del_Schedule", "upd_Schedule", "sel_ScheduleAll"),
                "DatabaseRevision", "DefaultScheduleType", "DesignRevision", "ExceptionEndDayOfMonth",
                "ExceptionEndMonth", "ExceptionEndYear", "ExceptionScheduleType", "ExceptionStartDayOfMonth",
                "ExceptionStartMonth", "ExceptionStartYear", "Id", "Name", "NeedsTransfer", "ObjectType",
                "ParentTimeClockID", "ParentType", "SortOrder", "WhereUsedId");
            // ReusableRoutine writes its colour as ColorId, while OneTimeRoutine below writes
            // Color. Each becomes a parameter under its own spelling, and neither list has a
            // processor name.
            Properties(AddWriterInfoItem(ObjectType.ReusableRoutine, "ins_ReusableRoutine", "del_ReusableRoutine", "upd_ReusableRoutine", "sel_ReusableRoutineAll"),
                "ColorId", "DatabaseRevision", "DesignRevision", "ExceptionScheduleType", "Id", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // OneTimeRoutine uses "ParentID" and "Color". Since the parameter is built straight
            // from the string, the two routine types end up with differently named parameters for
            // similar data.
            Properties(AddWriterInfoItem(ObjectType.OneTimeRoutine, "ins_OneTimeRoutine", "del_OneTimeRoutine", "upd_OneTimeRoutine", "sel_OneTimeRoutineAll"),
                "Color", "DatabaseRevision", "DesignRevision", "ExceptionScheduleType", "Id", "Name", "NeedsTransfer",
                "ObjectType", "ParentID", "ParentType", "SortOrder", "WhereUsedId");
            // TimeClockEvent passes true, yet no pairing call names it as a first type. So the
            // sixth argument appears here without any group of types sharing the item in this
            // method. All of its names go to both targets.
            Properties(AddWriterInfoItem(ObjectType.TimeClockEvent, "ins_TimeClockEvent", "del_TimeClockEvent", "upd_TimeClockEvent", "sel_TimeClockEventAll", true),
                "AreaTCEventMap", "BACNetId", "CatchUpEnabled", "DatabaseRevision", "DesignRevision",
                "DoesEventUseSchedule", "Guid", "Id", "Name", "NeedsTransfer", "ObjectType", "Offset", "ParentId",
                "ParentType", "ProgrammingModelId", "SortOrder", "TimeOfDay", "WhereUsedId");
            // OneTimeSchedule writes Year, Month and DayOfMonth as separate parameters under
            // ParentScheduleID. No name carries a processor suffix.
            Properties(AddWriterInfoItem(ObjectType.OneTimeSchedule, "ins_OneTimeSchedule", "del_OneTimeSchedule", "upd_OneTimeSchedule", "sel_OneTimeScheduleAll"),
                "DatabaseRevision", "DayOfMonth", "DesignRevision", "Id", "Month", "Name", "NeedsTransfer",
                "ObjectType", "ParentScheduleID", "ParentType", "SortOrder", "WhereUsedId", "Year");
            // ExceptionSchedule adds AssociatedReusableRoutineId to the OneTimeSchedule-style date
            // fields. All names are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.ExceptionSchedule, "ins_ExceptionSchedule", "del_ExceptionSchedule", "upd_ExceptionSchedule", "sel_ExceptionScheduleAll"),
                "AssociatedReusableRoutineId", "DatabaseRevision", "DayOfMonth", "DesignRevision", "Id", "Month",
                "Name", "NeedsTransfer", "ObjectType", "ParentScheduleID", "ParentType", "SortOrder", "WhereUsedId",
                "Year");
            // DefaultSchedule maps a start/end month range plus DayOfWeek and Occurrence. None of
            // its names ends in "ForProcessor" or "_Processor".
            Properties(AddWriterInfoItem(ObjectType.DefaultSchedule, "ins_DefaultSchedule", "del_DefaultSchedule", "upd_DefaultSchedule", "sel_DefaultScheduleAll"),
                "AssociatedReusableRoutineId", "AssociatedSeasonID", "DatabaseRevision", "DayOfWeek", "DesignRevision",
                "EndDayOfEndMonth", "EndMonth", "Id", "Name", "NeedsTransfer", "ObjectType", "Occurrence",
                "ParentScheduleID", "ParentType", "SortOrder", "StartDayOfStartMonth", "StartMonth", "WhereUsedId");
            // Enclosure sends ColorInfoId_Processor to the processor only, as ControlStation does.
            // PowerPanelFeed, SCCR and the other names are written to both.
            Properties(AddWriterInfoItem(ObjectType.Enclosure, "ins_Enclosure", "del_Enclosure", "upd_Enclosure", "sel_EnclosureAll"),
                "AICRating", "AlternateWiringVoltage", "AssociatedTemplateId", "ColorInfoId", "ColorInfoId_Processor",
                "Comments", "CustomBreakerSize", "DatabaseRevision", "DesignRevision", "DesktopServerInfoId", "Feeder",
                "FeedSize", "Guid", "Id", "IsNemaRated", "MaximumLoadsSupported", "ModelInfoID", "ModelNumber", "Name",
                "ObjectType", "ParentId", "ParentType", "PowerPanelFeed", "PowerPanelFeedType", "PowerPanelInfoId",
                "SCCR", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "TotalLinksSupported", "Voltage", "WhereUsedId");
            // EnclosureDevice shares many device field names with Processor, but has no
            // processor-suffixed name. Even ProcessorAddress is written to both targets, because
            // only the end of the name is tested.
            Properties(AddWriterInfoItem(ObjectType.EnclosureDevice, "ins_EnclosureDevice", "del_EnclosureDevice", "upd_EnclosureDevice", "sel_EnclosureDeviceAll"),
                "BACNetId", "CommunicationsMasterDeviceID", "CommunicationsMasterDeviceType", "DatabaseRevision",
                "DesignRevision", "DeviceClass", "DeviceType", "DisplayName", "Guid", "HardwareRevision", "Id",
                "InputReceived", "IntegrationID", "IsEmergencyController", "IsManuallyProgrammed",
                "IsSceneSaveEnabled", "LinkNumber", "ModelInfoID", "ModelIsLocked", "Name", "Notes",
                "NumberOfComponents", "ObjectType", "OrderOnCommunicationLink", "ParentId", "ParentType", "Position",
                "PowerSupplyOutputAssignedToID", "ProcessorAddress", "ProgrammingId", "QuickTestStatus",
                "RFDeviceSlot", "SerialNumber", "SerialNumberAsString", "SerialNumberState", "SortOrder", "SystemID",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // LinkNode passes true. LinkType_Processor and AddressOnLinkForProcessor go to the
            // processor only, matching the two different suffix tests. LinkType and AddressOnLink
            // are written to both.
            Properties(AddWriterInfoItem(ObjectType.LinkNode, "ins_LinkNode", "del_LinkNode", "upd_LinkNode", "sel_LinkNodeAll", true),
                "AddressOnLink", "AddressOnLinkForProcessor", "ClaimedTime", "ClaimerGUID", "DatabaseRevision",
                "DesignRevision", "Guid", "Id", "IPv6Address", "IsBallastAddressed", "IsLinkOwner", "IsLinlorneRen",
                "JoinerCredentials", "JoinerId", "LinkAssignedToID", "LinkNodeNumber", "LinkNodeType", "LinkType",
                "LinkType_Processor", "MACAddress", "ModelInfoID", "Name", "ObjectActivationState", "ObjectType",
                "ParentId", "ParentType", "QSInterfaceBaudRate", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // TLinkNode and PegasusLinkNode are paired with LinkNode, so they follow the
            // ins_LinkNode procedures. The TLinkSegmentNode type, further down, is the one
            // registered with procedures named "ins_TLinkNode".
            AddWriterInfoItem(ObjectType.LinkNode, ObjectType.TLinkNode);
            AddWriterInfoItem(ObjectType.LinkNode, ObjectType.PegasusLinkNode);
            // GreenPhyLinkNode repeats LinkNode's names, adds a separate ParentID entry and omits
            // the sixth argument. It splits the same way: LinkType_Processor and
            // AddressOnLinkForProcessor go to the processor only.
            Properties(AddWriterInfoItem(ObjectType.GreenPhyLinkNode, "ins_GreenPhyLinkNode", "del_GreenPhyLinkNode", "upd_GreenPhyLinkNode", "sel_GreenPhyLinkNodeAll"),
                "AddressOnLink", "AddressOnLinkForProcessor", "ClaimedTime", "ClaimerGUID", "DatabaseRevision",
                "DesignRevision", "Guid", "Id", "IPv6Address", "IsBallastAddressed", "IsLinkOwner", "IsLinlorneRen",
                "JoinerCredentials", "JoinerId", "LinkAssignedToID", "LinkNodeNumber", "LinkNodeType", "LinkType",
                "LinkType_Processor", "MACAddress", "ModelInfoID", "Name", "ObjectActivationState", "ObjectType",
                "ParentID", "ParentId", "ParentType", "QSInterfaceBaudRate", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // Link passes true and maps its network fields with no processor suffix. PanID,
            // ExtendedPanId and NetworkName all go to both targets. PegasusLink later registers
            // the same list under its own procedures.
            Properties(AddWriterInfoItem(ObjectType.Link, "ins_Link", "del_Link", "upd_Link", "sel_LinkAll", true),
                "AssociatedAreaID", "Channel", "DatabaseRevision", "DesignRevision", "ExtendedPanId", "Guid", "Id",
                "LDKID", "LDKNetworlorneRenKey", "LinkInfoID", "MaximumDeviceNumber", "MaxNumberOfDevicesOnLink",
                "Name", "NetworkName", "NetworlorneRenKey", "NumberOfRepeaters", "ObjectType", "PanID", "ParentId",
                "ParentType", "RefreshRate", "SortOrder", "SubnetAddress", "SystemRFChannel", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // The TLink type is paired with Link, so it follows the ins_Link procedures. The
            // TLinkSegment type, later on, is the one registered with procedures literally named
            // "ins_TLink".
            AddWriterInfoItem(ObjectType.Link, ObjectType.TLink);
            // TelnetPort splits its credentials: PasswordForProcessor,
            // PortMonitoringFlagsForProcessor and UserNameForProcessor go to the processor only,
            // while Password, UserName and PortMonitoringFlags go to both.
            // Actual_Number_Of_Command_Processors ends in "Processors", not "_Processor", so it
            // also goes to both.
            Properties(AddWriterInfoItem(ObjectType.TelnetPort, "ins_TelnetPort", "del_TelnetPort", "upd_TelnetPort", "sel_TelnetPortAll"),
                "Actual_Number_Of_Command_Processors", "AllowTweakBuildPermission", "DatabaseRevision",
                "DesignRevision", "Id", "MonitoringFlagsOfMonitoringObject", "MonitoringObjectID",
                "MultiAreaIntegration", "Name", "No_Of_Monitoring_Objects", "ObjectType", "ParentDeviceID",
                "ParentDeviceType", "Password", "PasswordForProcessor", "PortMonitoringFlags",
                "PortMonitoringFlagsForProcessor", "SortOrder", "TelnetPortInfoID", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UserName", "UserNameForProcessor",
                "WhereUsedId");
            // DaylightingGroup lists IsDefaultGroup and IsDefaultGroup_1. The "_1" suffix matches
            // no processor test, so both names are written to both targets, as "@IsDefaultGroup"
            // and "@IsDefaultGroup_1".
            Properties(AddWriterInfoItem(ObjectType.DaylightingGroup, "ins_DaylightingGroup", "del_DaylightingGroup", "upd_DaylightingGroup", "sel_DaylightingGroupAll"),
                "CommunicationsMasterDeviceID", "ComponentNumberInCommunicationsMaster", "DatabaseRevision",
                "DesignRevision", "Id", "IntegrationID", "IsDefaultGroup", "IsDefaultGroup_1", "Name", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // OccupancyGroup sends four names to the processor only: IsDefaultGroup_Processor,
            // OccupancyProgrammingType_Processor, OccupiedLevel_PROCESSOR and
            // UnoccupiedLevel_PROCESSOR. Unlike Sensor it has no ObjectTypeForProcessor, so its
            // ObjectType goes only through the shared path.
            Properties(AddWriterInfoItem(ObjectType.OccupancyGroup, "ins_OccupancyGroup", "del_OccupancyGroup", "upd_OccupancyGroup", "sel_OccupancyGroupAll"),
                "AfterHoursTimeout", "CommunicationsMasterDeviceID", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "GracePeriod", "Id", "IntegrationID", "IsDefaultGroup",
                "IsDefaultGroup_Processor", "MasterProcessorId", "Name", "NumberOfReferences", "ObjectType",
                "OccFlags", "OccupancyProgrammingType", "OccupancyProgrammingType_Processor", "OccupiedLevel",
                "OccupiedLevel_PROCESSOR", "ParentID", "ParentType", "PreCondition", "ProgrammingModelID",
                "RefOccGroupDependsOnIDStart", "RetripVacancyPeriod", "RollbackEnabled", "SENSORMANUALTIMEOUT",
                "SensorTimeout", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "UnoccupiedLevel", "UnoccupiedLevel_PROCESSOR", "WarningLevel",
                "WarningLevelProgrammingModelID", "WarningLevelProgrammingModelObjectType",
                "WarningLevelTimeoutInMinutes", "WhereUsedId");
            // DaylightingRegion passes true, and no pairing call names it. Sensor1Id, Sensor2Id
            // and the photo-sensor readings are all written to both targets.
            Properties(AddWriterInfoItem(ObjectType.DaylightingRegion, "ins_DaylightingRegion", "del_DaylightingRegion", "upd_DaylightingRegion", "sel_DaylightingRegionAll", true),
                "DatabaseRevision", "DaylightingSetPointGainCalibrationType", "DesignRevision", "Id", "IsCalibrated",
                "IsDaylightCurveEstablished", "MasterGain", "Name", "Notes", "ObjectType", "ParentId", "ParentType",
                "PhotoSensorReadingOff", "PhotoSensorReadingOn", "Sensor1Id", "Sensor2Id", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "Verify", "VerifyTimeStamp",
                "WhereUsedId");
            // GainGroup maps gain, hysteresis and photo-sensor readings, with no processor name
            // among them. XPJOn, for example, becomes "@XPJOn", written to both targets.
            Properties(AddWriterInfoItem(ObjectType.GainGroup, "ins_GainGroup", "del_GainGroup", "upd_GainGroup", "sel_GainGroupAll"),
                "CommunicationsMasterDeviceID", "ComponentNumberInCommunicationsMaster", "DatabaseRevision",
                "DesignRevision", "Gain", "Hysteresis", "Id", "Name", "NormalizedValue", "ObjectType", "ParentId",
                "ParentType", "PhotoSensorReadingOff", "PhotoSensorReadingOn", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId",
                "WorkPlaneLightLevelOff", "XPJOff", "XPJOn");
            // DaylightingTestpoint carries only the common identity, ordering and template fields.
            // All of them take the default path.
            Properties(AddWriterInfoItem(ObjectType.DaylightingTestpoint, "ins_DaylightingTestpoint", "del_DaylightingTestpoint", "upd_DaylightingTestpoint", "sel_DaylightingTestpointAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId", "ParentType",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // Scene shows both sides of the suffix rule. EncodedPresetType_ForProcessor ends in
            // "ForProcessor" and goes to the processor only. ParentTypeToProcessor ends in
            // "ToProcessor", matches neither test, and is written to both. ParentID and ParentId
            // are both present, each as its own parameter.
            Properties(AddWriterInfoItem(ObjectType.Scene, "ins_Scene", "del_Scene", "upd_Scene", "sel_SceneAll"),
                "AssignmentCommandParameter", "AssignmentCommandParameter1", "AssignmentCommandParameter2",
                "AssignmentCommandParameter3", "AssignmentCommandParameter4", "AssignmentCommandParameterType",
                "AssignmentParameterData", "DatabaseRevision", "DesignRevision", "EncodedPresetType_ForProcessor",
                "Icon", "Id", "IntegrationId", "IsDaylightingScene", "IsGPDPreset", "IsOffScene", "Name",
                "NeedsTransfer", "Number", "ObjectType", "ParentID", "ParentId", "ParentSceneControllerID",
                "ParentType", "ParentTypeToProcessor", "PresetType", "SceneAttributes", "SmartProgrammingDefaultGUID",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "UseOverrideForDelay", "UseOverrideForFade", "WhereUsedId", "Xid");
            // SceneTemplate repeats Scene's list and adds AssignmentCommandType. The split is the
            // same: EncodedPresetType_ForProcessor goes to the processor only, and
            // ParentTypeToProcessor goes to both.
            Properties(AddWriterInfoItem(ObjectType.SceneTemplate, "ins_SceneTemplate", "del_SceneTemplate", "upd_SceneTemplate", "sel_SceneTemplateAll"),
                "AssignmentCommandParameter", "AssignmentCommandParameter1", "AssignmentCommandParameter2",
                "AssignmentCommandParameter3", "AssignmentCommandParameter4", "AssignmentCommandParameterType",
                "AssignmentCommandType", "AssignmentParameterData", "DatabaseRevision", "DesignRevision",
                "EncodedPresetType_ForProcessor", "Icon", "Id", "IntegrationId", "IsDaylightingScene", "IsGPDPreset",
                "IsOffScene", "Name", "NeedsTransfer", "Number", "ObjectType", "ParentID", "ParentId",
                "ParentSceneControllerID", "ParentType", "ParentTypeToProcessor", "PresetType", "SceneAttributes",
                "SmartProgrammingDefaultGUID", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "UseOverrideForDelay", "UseOverrideForFade", "WhereUsedId",
                "Xid");
            // SceneController has no processor-suffixed name. ComponentNumber and
            // ComponentNumberInCommunicationsMaster both become shared parameters.
            Properties(AddWriterInfoItem(ObjectType.SceneController, "ins_SceneController", "del_SceneController", "upd_SceneController", "sel_SceneControllerAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentID", "ParentType",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // Preset sends only EncodedPresetType_ForProcessor to the processor.
            // ParentTypeToProcessor and SmartProgrammingDefaultGUID are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.Preset, "ins_Preset", "del_Preset", "upd_Preset", "sel_PresetAll"),
                "DatabaseRevision", "DesignRevision", "EncodedPresetType_ForProcessor", "Id", "IsGPDPreset", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "ParentTypeToProcessor", "PresetType",
                "SmartProgrammingDefaultGUID", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // PresetAssignment's "_ProcessorValue" names, such as
            // AssignableObjectID_ProcessorValue, end in "Value". They match neither test and are
            // written to both, beside their plain counterparts.
            Properties(AddWriterInfoItem(ObjectType.PresetAssignment, "ins_PresetAssignment", "del_PresetAssignment", "upd_PresetAssignment", "sel_PresetAssignmentAll"),
                "AssignableObjectID", "AssignableObjectID_ProcessorValue", "AssignableObjectType",
                "AssignableObjectType_ProcessorValue", "AssignmentCommandGroup", "AssignmentCommandParameter",
                "AssignmentCommandParameter1", "AssignmentCommandParameter2", "AssignmentCommandParameter3",
                "AssignmentCommandParameter4", "AssignmentCommandParameterType", "AssignmentCommandType",
                "AssignmentCommandType_ProcessorValue", "AssignmentParameterData", "DatabaseRevision",
                "DesignRevision", "Id", "IsDimmerLocalLoad", "NeedsTransfer", "ObjectType", "ParentID", "ParentType",
                "SmartProgrammingDefaultGUID", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // Processor sends only RS232Parameters_Processor to the processor alone.
            // ProcessorCertificate and ProcessorSystemAssignedToId are written to both, since the
            // test looks at how a name ends, not how it begins.
            Properties(AddWriterInfoItem(ObjectType.Processor, "ins_Processor", "del_Processor", "upd_Processor", "sel_ProcessorAll"),
                "AddressOfProcessorInSystem", "BACNetId", "BaudRate", "CommunicationsMasterDeviceID",
                "CommunicationsMasterDeviceType", "DatabaseRevision", "DefaultGateway", "DesignRevision",
                "DeviceClass", "DeviceType", "DHCPEnabled", "DisplayName", "Guid", "HardwareRevision", "Id",
                "InputReceived", "IntegrationID", "IPAddress", "IsBACnetEnabled", "IsEmergencyController",
                "IsManuallyProgrammed", "IsSceneSaveEnabled", "IsUsingV2Certificate", "KeypadEcpAddress",
                "LastIssuedComponentNumber", "LinkNumber", "LoobKey", "MacAddress", "ModelInfoID", "ModelIsLocked",
                "Name", "Notes", "NumberOfComponents", "ObjectType", "OrderOnCommunicationLink", "ParentId",
                "ParentType", "Position", "PowerSupplyOutputAssignedToID", "ProcessorAddress", "ProcessorCertificate",
                "ProcessorSystemAssignedToId", "ProgrammingId", "QuickTestStatus", "RFDeviceSlot", "RisEcpAddress",
                "RS232ConnectionType", "RS232Parameters_Processor", "SerialNumber", "SerialNumberAsString",
                "SerialNumberState", "SortOrder", "SubnetMask", "SystemID", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // BACnetProp passes true and uses procedures spelled "BACNetProperties". It maps just
            // seven names. The BACNetProperties type is paired with it next, so both enum
            // spellings reach these procedures.
            Properties(AddWriterInfoItem(ObjectType.BACnetProp, "ins_BACNetProperties", "del_BACNetProperties", "upd_BACNetProperties", "sel_BACNetPropertiesAll", true),
                "BBMDIPAddress", "BBMDTimeToLive", "Id", "Name", "NetworkNumber", "ParentId", "Port");
            // The BACNetProperties type takes no property list of its own. It has only this
            // pairing with BACnetProp.
            AddWriterInfoItem(ObjectType.BACnetProp, ObjectType.BACNetProperties);
            // OccupancyDependentOccupancyGroup lists both SortOrder and SortOrder_Processor. The
            // first goes to both targets, and the second, by its "_Processor" ending, to the
            // processor only.
            Properties(AddWriterInfoItem(ObjectType.OccupancyDependentOccupancyGroup, "ins_OccupancyDependentOccupancyGroup", "del_OccupancyDependentOccupancyGroup", "upd_OccupancyDependentOccupancyGroup", "sel_OccupancyDependentOccupancyGroupAll"),
                "DatabaseRevision", "DependentOccupancyGroupID", "Id", "Name", "ObjectType", "ParentID",
                "ParentOccupancyGroupID", "ParentType", "SortOrder", "SortOrder_Processor", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // ProcessorSystem has no processor-only name. AddressOfSystemInDomainProc ends in
            // "Proc", and SubSystemPrivateKeyV2 and the certificate fields end in neither suffix,
            // so all of them are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.ProcessorSystem, "ins_ProcessorSystem", "del_ProcessorSystem", "upd_ProcessorSystem", "sel_ProcessorSystemAll"),
                "AddressOfSystemInDomain", "AddressOfSystemInDomainProc", "AlternateDNSAddress", "AutoAssignDevices",
                "BACNetId", "DatabaseRevision", "DefaultGateway", "DesignRevision", "GatewayProcessorID",
                "HttpsProxyHostname", "HttpsProxyPort", "Id", "IsHttpsProxyEnabled", "IsSocksProxyEnabled",
                "IsXidUsedForCloudSyncing", "MulticastAddress", "Name", "ObjectActivationState", "ObjectType",
                "ParentId", "ParentType", "PreferredDNSAddress", "ProcWhiteListDuringLastEsclation",
                "SocksProxyHostname", "SocksProxyPort", "SortOrder", "SubnetMask", "SubsystemActivationStatus",
                "SubsystemCertificate", "SubsystemCertificateV2", "SubSystemPrivateKey", "SubSystemPrivateKeyV2",
                "TcpAddress", "TcpPort", "TcpPrivateIPOnly", "UniqueLocalIPv6NetworkAddress", "UseTcpConnection",
                "WhereUsedId", "Xid");
            // DaylightingSetPointDefinition maps ten plain names, DaylightingSetPointNumber among
            // them. All of them are shared.
            Properties(AddWriterInfoItem(ObjectType.DaylightingSetPointDefinition, "ins_DaylightingSetPointDefinition", "del_DaylightingSetPointDefinition", "upd_DaylightingSetPointDefinition", "sel_DaylightingSetPointDefinitionAll"),
                "DatabaseRevision", "DaylightingSetPointNumber", "DesignRevision", "Id", "Name", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // DaylightingSetPointLevelAssignment passes true. Level_PROCESSOR goes to the
            // processor only. Level and Level_DualStageDaylighting are written to both, the latter
            // because "_DualStageDaylighting" is no processor suffix.
            Properties(AddWriterInfoItem(ObjectType.DaylightingSetPointLevelAssignment, "ins_DaylightingSetPointLevelAssignment", "del_DaylightingSetPointLevelAssignment", "upd_DaylightingSetPointLevelAssignment", "sel_DaylightingSetPointLevelAssignmentAll", true),
                "DatabaseRevision", "DaylightingSetPointDefinitionId", "DaylightingSetPointNumber", "DesignRevision",
                "Id", "IsCalibrated", "Level", "Level_DualStageDaylighting", "Level_PROCESSOR", "Name", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "TargetLightLevel", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // The Button type uses procedures named "KeypadButton" and passes true.
            // ComponentNumberForProcessor is its only processor-only name. ComponentNumber and
            // ComponentNumberInCommunicationsMaster are shared.
            Properties(AddWriterInfoItem(ObjectType.Button, "ins_KeypadButton", "del_KeypadButton", "upd_KeypadButton", "sel_KeypadButtonAll", true),
                "BacklightLevel", "ButtonActions", "ButtonGroupID", "ButtonInfoId", "ButtonNumber", "ButtonType",
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberForProcessor",
                "ComponentNumberInCommunicationsMaster", "ContactClosureInputNormalState", "CorrespondingLedId",
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentDeviceID", "ParentDeviceType",
                "PositionInTemplate", "ProgrammingModelID", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // DisplayComponent sends ComponentNumberForProcessor to the processor only.
            // DisplayTemperatureUnit and SetPointDisplayTimeout are written to both.
            Properties(AddWriterInfoItem(ObjectType.DisplayComponent, "ins_DisplayComponent", "del_DisplayComponent", "upd_DisplayComponent", "sel_DisplayComponentAll"),
                "CommunicationsMasterDeviceID", "ComponentNumberForProcessor", "ComponentNumberInCommunicationsMaster",
                "DisplayInfo", "DisplayLedId", "DisplayTemperatureUnit", "Id", "Name", "ObjectType", "ParentID",
                "ParentType", "SetPointDisplayTimeout", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // BacklightComponent has no processor suffix. ActiveBacklightTimeoutInQuarterSeconds
            // is written to both targets beside ActiveBacklightTimeout, each under its own
            // parameter.
            Properties(AddWriterInfoItem(ObjectType.BacklightComponent, "ins_BacklightComponent", "del_BacklightComponent", "upd_BacklightComponent", "sel_BacklightComponentAll"),
                "ActiveBacklightIntensity", "ActiveBacklightTimeout", "ActiveBacklightTimeoutInQuarterSeconds",
                "BacklightComponentType", "Id", "IdleBacklightIntensity", "Name", "ObjectType", "ParentID",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // ALDSensor passes true. ComponentNumberForProcessor goes to the processor only.
            // IntensityContrastForGUI ends in "ForGUI", not "ForProcessor", so it is shared.
            Properties(AddWriterInfoItem(ObjectType.ALDSensor, "ins_ALDSensor", "del_ALDSensor", "upd_ALDSensor", "sel_ALDSensorAll", true),
                "ALDSetting", "BacklightIntensityOffsetWithDBM", "CommunicationsMasterDeviceID",
                "ComponentNumberForProcessor", "ComponentNumberInCommunicationsMaster", "Gain", "Id",
                "IntensityContrastForGUI", "MinStatusIntensityWithDbm", "Name", "ObjectType", "ParentDeviceID",
                "ParentDeviceType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // Calibration maps BandWidth, Gain and OffSet with the common fields, none of them
            // processor-only.
            Properties(AddWriterInfoItem(ObjectType.Calibration, "ins_Calibration", "del_Calibration", "upd_Calibration", "sel_CalibrationAll"),
                "BandWidth", "Gain", "Id", "Name", "ObjectType", "OffSet", "ParentID", "ParentType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // Speaker routes ComponentNumberForProcessor to the processor only. SpeakerSetting and
            // the rest go to both targets.
            Properties(AddWriterInfoItem(ObjectType.Speaker, "ins_Speaker", "del_Speaker", "upd_Speaker", "sel_SpeakerAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberForProcessor",
                "ComponentNumberInCommunicationsMaster", "DatabaseRevision", "DesignRevision", "Id", "Name",
                "ObjectType", "ParentDeviceID", "ParentDeviceType", "SortOrder", "SpeakerSetting", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // EngravingPosition's text and icon fields, such as EngravingText and IconCharacter,
            // are all written to both targets.
            Properties(AddWriterInfoItem(ObjectType.EngravingPosition, "ins_EngravingPosition", "del_EngravingPosition", "upd_EngravingPosition", "sel_EngravingPositionAll"),
                "ButtonEngravingOption", "ContentPosition", "DatabaseRevision", "DesignRevision",
                "EngravingPositionInfoID", "EngravingStyleID", "EngravingText", "IconCharacter", "IconPosition",
                "IconText", "Id", "Name", "ObjectType", "ParentDeviceID", "ParentDeviceType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // EngravingStyle keeps plain and processor forms side by side. FontSize_Processor,
            // Name_Processor, ObjectType_Processor, ParentID_Processor and ParentType_Processor go
            // to the processor only. FontSize, Name and ParentID are shared. There is no plain
            // ObjectType or ParentType entry, so those two reach the item only as processor
            // parameters.
            Properties(AddWriterInfoItem(ObjectType.EngravingStyle, "ins_EngravingStyle", "del_EngravingStyle", "upd_EngravingStyle", "sel_EngravingStyleAll"),
                "DatabaseRevision", "DesignRevision", "EngravingStyleType", "FontAlignment", "FontSize",
                "FontSize_Processor", "FontType", "Id", "Name", "Name_Processor", "ObjectType_Processor",
                "ParentDeviceType", "ParentID", "ParentID_Processor", "ParentType_Processor", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // ProgrammingModel passes true but maps a single name, ThreeWayToggle, which is
            // written to both targets. The nine types paired with it next add no names of their
            // own.
            Properties(AddWriterInfoItem(ObjectType.ProgrammingModel, "ins_ProgrammingModel", "del_ProgrammingModel", "upd_ProgrammingModel", "sel_ProgrammingModelAll", true),
                "ThreeWayToggle");
            // This call and the eight after it pair ProgrammingModel_IO through
            // SingleActionProgrammingModel with ProgrammingModel. The "_IO" and "_QSExtension"
            // endings belong to ObjectType values, not property names, so the processor-suffix
            // rule plays no part here.
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.ProgrammingModel_IO);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.ProgrammingModel_QSExtension);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.ProgrammingState);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.IfGroup);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.DefaultActionState);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.ProgrammingModel_BPP);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.IntLocation);
            // The Rule type is paired with ProgrammingModel. It gets no property list of its own
            // and no procedures named after it.
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.Rule);
            AddWriterInfoItem(ObjectType.ProgrammingModel, ObjectType.SingleActionProgrammingModel);
            // SensorConnection passes true and heads the largest group of paired types in this
            // method. ProcessorSensorConnectionNumber starts with "Processor" and ends in
            // "Number", so it is written to both targets like every other name here.
            Properties(AddWriterInfoItem(ObjectType.SensorConnection, "ins_SensorConnection", "del_SensorConnection", "upd_SensorConnection", "sel_SensorConnectionAll", true),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "Id", "ModelInfoID", "Name", "ObjectType", "ParentId",
                "ParentType", "ProcessorSensorConnectionNumber", "SensorConnectionNumber", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // This call and the eighteen after it pair MethodConnection through
            // QSTemperatureSensorConnection with SensorConnection.
            // OccupancyVacancySensorConnection and PicoSensorConnection are not in this run: each
            // is registered later with its own procedures.
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.MethodConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.VariableLinkingSensorVariable);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.PinConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.PinVariableConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.PinMethodConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.PinPropertyConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.AnalogInputConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.AnalogOutputConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.QsKeypadLedConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.IrLedConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.InfraredSensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.ContactClosureInputSensorConnection);
            // DaylightingSensorConnection is paired with SensorConnection. The DaylightingRegion
            // and DaylightingGroup types above have registrations of their own.
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.DaylightingSensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.RFShadowSensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.RFDaylightingSensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.RFOccupancyVacancySensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.RFTemperatureSensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.HumiditySensorConnection);
            AddWriterInfoItem(ObjectType.SensorConnection, ObjectType.QSTemperatureSensorConnection);
            // AreaMode passes true. Its assignment-parameter fields and ModeType are all written
            // to both targets.
            Properties(AddWriterInfoItem(ObjectType.AreaMode, "ins_AreaMode", "del_AreaMode", "upd_AreaMode", "sel_AreaModeAll", true),
                "AssignmentCommandParameter", "AssignmentCommandParameter1", "AssignmentCommandParameter2",
                "AssignmentCommandParameter3", "AssignmentCommandParameter4", "AssignmentCommandParameterType",
                "AssignmentParameterData", "DatabaseRevision", "DesignRevision", "Id", "ModeType", "Name",
                "ObjectType", "ParentId", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // AreaModeButtonLink, NightLightMode and EmergencyMode are paired with AreaMode in
            // this call and the next two. DomainNightLightMode and DomainEmergencyMode are
            // registered on their own further down.
            AddWriterInfoItem(ObjectType.AreaMode, ObjectType.AreaModeButtonLink);
            AddWriterInfoItem(ObjectType.AreaMode, ObjectType.NightLightMode);
            AddWriterInfoItem(ObjectType.AreaMode, ObjectType.EmergencyMode);
            // TimeClockModeAssociation uses procedures named
            // "TimeclockAssignableObjectAssociation" and passes true.
            // AssignableObjectTypeForTimeClock ends in "ForTimeClock", so it matches neither
            // suffix test and is written to both.
            Properties(AddWriterInfoItem(ObjectType.TimeClockModeAssociation, "ins_TimeclockAssignableObjectAssociation", "del_TimeclockAssignableObjectAssociation", "upd_TimeclockAssignableObjectAssociation", "sel_TimeclockAssignableObjectAssociationAll", true),
                "AssignableObjectAssignedToIDForTimeClock", "AssignableObjectTypeForTimeClock",
                "AssignmentCommandGroup", "ControlType", "DatabaseRevision", "DesignRevision", "Id", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // The TimeclockAssignableObjectAssociation type is paired with
            // TimeClockModeAssociation. Both enum values therefore reach the procedures that carry
            // this type's name.
            AddWriterInfoItem(ObjectType.TimeClockModeAssociation, ObjectType.TimeclockAssignableObjectAssociation);
            // DomainMode passes true. DefaultLevel and AssignmentCommandParameter are written to
            // both targets.
            Properties(AddWriterInfoItem(ObjectType.DomainMode, "ins_DomainMode", "del_DomainMode", "upd_DomainMode", "sel_DomainModeAll", true),
                "AssignmentCommandParameter", "DatabaseRevision", "DefaultLevel", "DesignRevision", "Id", "ModeType",
                "Name", "ObjectType", "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // DomainModeButtonLink is paired with DomainMode, in the same way AreaModeButtonLink
            // is paired with AreaMode.
            AddWriterInfoItem(ObjectType.DomainMode, ObjectType.DomainModeButtonLink);
            // PartitionWall links to its area through ParentAreaID and ParentObjectType. All of
            // its names are shared.
            Properties(AddWriterInfoItem(ObjectType.PartitionWall, "ins_PartitionWall", "del_PartitionWall", "upd_PartitionWall", "sel_PartitionWallAll"),
                "AdjacentArea1ID", "AdjacentArea2ID", "ChildProgrammingModelID", "DatabaseRevision", "DesignRevision",
                "Id", "IntegrationID", "Name", "Notes", "ObjectType", "ParentAreaID", "ParentObjectType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // PartitionWallAreaAssociation spells "BACnetID", and the parameter becomes
            // "@BACnetID" exactly. Elsewhere the list spelling is "BACNetId", because no casing is
            // normalised.
            Properties(AddWriterInfoItem(ObjectType.PartitionWallAreaAssociation, "ins_PartitionWallAreaAssociation", "del_PartitionWallAreaAssociation", "upd_PartitionWallAreaAssociation", "sel_PartitionWallAreaAssociationAll"),
                "AdjacentAreaID", "AdjacentAreaNumber", "BACnetID", "DatabaseRevision", "DesignRevision", "Id",
                "ObjectType", "ParentObjectType", "ParentPartitionWallID", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // Sequence passes true. NumberOfLoopsForProcessor and TerminatePresetIdForProcessor go
            // to the processor only. NumberOfLoops and TerminatePresetId are shared.
            Properties(AddWriterInfoItem(ObjectType.Sequence, "ins_Sequence", "del_Sequence", "upd_Sequence", "sel_SequenceAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "IntegrationId", "Name", "NumberOfLoops",
                "NumberOfLoopsForProcessor", "ObjectType", "ParentId", "ParentType", "SequenceType", "SortOrder",
                "StartupSequenceStepID", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "TerminatePresetId", "TerminatePresetIdForProcessor", "TerminationCondition", "Time",
                "UseAutoTrackingForSequence", "WhereUsedId");
            // SequenceStepExecutorProcessor is paired with Sequence. The word "Processor" in an
            // ObjectType name does not trigger the property-name rule in Properties.
            AddWriterInfoItem(ObjectType.Sequence, ObjectType.SequenceStepExecutorProcessor);
            // SequenceStep passes true. NextStepTimeForProcessor and StepPresetIDForProcessor go
            // to the processor only. NextStepTime and StepPresetID are shared.
            Properties(AddWriterInfoItem(ObjectType.SequenceStep, "ins_SequenceStep", "del_SequenceStep", "upd_SequenceStep", "sel_SequenceStepAll", true),
                "AssociatedProgrammingModelID", "DatabaseRevision", "DesignRevision", "Id", "InpSequenceStepOrder",
                "InputParentSequenceId", "InputParentSequenceType", "LedState", "Name", "NextStepActionType",
                "NextStepTime", "NextStepTimeForProcessor", "ObjectType", "SortOrder", "StepNumber", "StepPresetID",
                "StepPresetIDForProcessor", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // SecurityMode is paired with SequenceStep. SecurityModeSequence is registered
            // separately near the end, under procedures named "ModeSequence".
            AddWriterInfoItem(ObjectType.SequenceStep, ObjectType.SecurityMode);
            // KeypadController maps timing fields such as HoldTime and MultiTapTime, all written
            // to both targets.
            Properties(AddWriterInfoItem(ObjectType.KeypadController, "ins_KeypadController", "del_KeypadController", "upd_KeypadController", "sel_KeypadControllerAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "CycleDimActivatesPresetOnPress", "CycleDimTimeOut", "DatabaseRevision", "DefaultBacklightIntensity",
                "DesignRevision", "HoldTime", "Id", "ModelInfoID", "MultiTapTime", "Name", "Notes", "ObjectType",
                "ParentDeviceId", "ParentDeviceType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WakeUpAndActivate", "WhereUsedId", "Xid");
            // ButtonGroup sends STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID_PROCESSOR to the
            // processor only, since the case-ignoring test matches "_PROCESSOR".
            // BUTTON_GROUP_OBJECT_TYPE_PROC ends in "_PROC" and is written to both.
            Properties(AddWriterInfoItem(ObjectType.ButtonGroup, "ins_ButtonGroup", "del_ButtonGroup", "upd_ButtonGroup", "sel_ButtonGroupAll"),
                "BUTTON_GROUP_OBJECT_TYPE_PROC", "ButtonGroupInfoID", "ButtonGroupNumber", "ButtonGroupObjectType",
                "ButtonGroupProgrammingType", "ButtonGroupType", "CommunicationsMasterDeviceID",
                "COMPONENT_NUMBER_IN_COMM_MASTER", "ComponentNumber", "DatabaseRevision", "DesignRevision", "Id",
                "IsValid", "LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_EVENT_TYPE",
                "LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_TYPE", "Name", "Notes", "ObjectType", "ParentDeviceID",
                "ParentDeviceType", "REFERENCE_PROGRAMMING_MODEL_ID", "SortOrder",
                "STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID", "STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID_PROCESSOR",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // ButtonGroupTemplate passes true. ObjectTypeForProcessor, ParentIdForProcessor and
            // SortOrderForProcessor go to the processor only. ParentButtonGroupID and SortOrder
            // are shared.
            Properties(AddWriterInfoItem(ObjectType.ButtonGroupTemplate, "ins_ButtonGroupTemplate", "del_ButtonGroupTemplate", "upd_ButtonGroupTemplate", "sel_ButtonGroupTemplateAll", true),
                "ButtonGroupTemplateType", "DatabaseRevision", "Id", "Name", "ObjectTypeForProcessor",
                "ParentButtonGroupID", "ParentIdForProcessor", "ParentObjectType", "SortOrder",
                "SortOrderForProcessor", "TemplateButtonGroupInfoID", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // TemplateLed and TemplateKeypadButton are paired with ButtonGroupTemplate. The
            // area-scene, shade-group and zone button-group templates each have a Properties
            // registration of their own.
            AddWriterInfoItem(ObjectType.ButtonGroupTemplate, ObjectType.TemplateLed);
            AddWriterInfoItem(ObjectType.ButtonGroupTemplate, ObjectType.TemplateKeypadButton);
            // Led sends ComponentNumberForProcessor to the processor only. LedTypeProcessor ends
            // in "TypeProcessor", with neither "For" nor an underscore before "Processor", so it
            // is written to both beside LedType.
            Properties(AddWriterInfoItem(ObjectType.Led, "ins_Led", "del_Led", "upd_Led", "sel_LedAll"),
                "ActiveLedState", "CommunicationsMasterDeviceId", "ComponentNumber", "ComponentNumberForProcessor",
                "ComponentNumberInCommunicationsMaster", "DatabaseRevision", "DesignRevision", "Id",
                "InactiveLedState", "LedInfoId", "LedNumber", "LedNumberOnLink", "LedType", "LedTypeProcessor", "Name",
                "NightlightIntensity", "ObjectType", "ParentDeviceId", "ParentDeviceType", "ProgrammingModelId",
                "SortOrder", "StatusOnIntensity", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId", "Xid");
            // LedController's flash timing and intensity fields, such as FlashOneOnTime, are all
            // shared parameters.
            Properties(AddWriterInfoItem(ObjectType.LedController, "ins_LedController", "del_LedController", "upd_LedController", "sel_LedControllerAll"),
                "DatabaseRevision", "DefaultNightlightIntensity", "DefaultStatusOnIntensity", "DesignRevision",
                "FakeFeedbackTime", "FlashOneOffTime", "FlashOneOnTime", "FlashTwoOffTime", "FlashTwoOnTime", "Id",
                "ModelInfoID", "Name", "ObjectType", "ParentDeviceID", "ParentDeviceType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // RFController maps RFChannelNumber and DesenseRadio with the common fields, none of
            // them processor-only.
            Properties(AddWriterInfoItem(ObjectType.RFController, "ins_RFController", "del_RFController", "upd_RFController", "sel_RFControllerAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesenseRadio", "DesignRevision", "Id", "ModelInfoID", "Name", "ObjectType",
                "ParentDeviceID", "ParentDeviceType", "RFChannelNumber", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // ReportTemplate has no Name entry. It maps TemplateName instead, as "@TemplateName",
            // with FunctionID.
            Properties(AddWriterInfoItem(ObjectType.ReportTemplate, "ins_ReportTemplate", "del_ReportTemplate", "upd_ReportTemplate", "sel_ReportTemplateAll"),
                "DatabaseRevision", "DesignRevision", "FunctionID", "Id", "ParentID", "ParentType", "SortOrder",
                "TemplateName", "WhereUsedId");
            // UserAreaAssociation maps AreaId with the common fields, all written to both targets.
            Properties(AddWriterInfoItem(ObjectType.UserAreaAssociation, "ins_UserAreaAssociation", "del_UserAreaAssociation", "upd_UserAreaAssociation", "sel_UserAreaAssociationAll"),
                "AreaId", "DatabaseRevision", "DesignRevision", "Id", "ObjectType", "ParentID", "ParentType",
                "SortOrder", "WhereUsedId");
            // ReportTemplateParameterValue has no ParentId; it ties to its parent through
            // TemplateID and ParameterID.
            Properties(AddWriterInfoItem(ObjectType.ReportTemplateParameterValue, "ins_ReportTemplateParameterValue", "del_ReportTemplateParameterValue", "upd_ReportTemplateParameterValue", "sel_ReportTemplateParameterValueAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ParameterID", "ParameterValue", "SortOrder",
                "TemplateID", "WhereUsedId");
            // LoadShedding sends Name_Processor, ObjectType_Processor, ParentId_Processor and
            // ParentType_Processor to the processor only. Name and ParentID are shared, so the
            // parent key is spelled differently on the two sides.
            Properties(AddWriterInfoItem(ObjectType.LoadShedding, "ins_LoadShedding", "del_LoadShedding", "upd_LoadShedding", "sel_LoadSheddingAll"),
                "DatabaseRevision", "DemandGoalLoadShedAmount", "DesignRevision", "Id", "Name", "Name_Processor",
                "ObjectType_Processor", "ParentID", "ParentId_Processor", "ParentType_Processor", "ProgrammingModelID",
                "SortOrder", "WhereUsedId");
            // IntegrationPort splits its credentials as TelnetPort does: PasswordForProcessor,
            // UserNameForProcessor and PortMonitoringFlagsForProcessor go to the processor only.
            // Actual_Number_Of_Command_Processors is shared because it ends in "Processors".
            Properties(AddWriterInfoItem(ObjectType.IntegrationPort, "ins_IntegrationPort", "del_IntegrationPort", "upd_IntegrationPort", "sel_IntegrationPortAll"),
                "Actual_Number_Of_Command_Processors", "AssignedDeviceSerialNumber", "DatabaseRevision",
                "DesignRevision", "Id", "IntegrationPortControllerAssignedToID", "IntegrationPortInfoID",
                "MonitoringFlagsOfMonitoringObject", "MonitoringObjectID", "MultiAreaIntegration", "Name",
                "No_Of_Monitoring_Objects", "ObjectType", "ParentDeviceID", "ParentDeviceType", "Password",
                "PasswordForProcessor", "PortMonitoringFlags", "PortMonitoringFlagsForProcessor", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UserName",
                "UserNameForProcessor", "WhereUsedId");
            // IntegrationPortController maps DoesPortRequireLogin and its info id. None of its
            // names is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.IntegrationPortController, "ins_IntegrationPortController", "del_IntegrationPortController", "upd_IntegrationPortController", "sel_IntegrationPortControllerAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "DoesPortRequireLogin", "Id", "IntegrationPortControllerInfoID",
                "Name", "ObjectType", "ParentDeviceID", "ParentDeviceType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // PortSubscription sends PortMonitoringFlagsForProcessor to the processor only.
            // PortMonitoringFlags, DomainObjectID and DomainObjectType are shared.
            Properties(AddWriterInfoItem(ObjectType.PortSubscription, "ins_PortSubscription", "del_PortSubscription", "upd_PortSubscription", "sel_PortSubscriptionAll"),
                "DatabaseRevision", "DesignRevision", "DomainObjectID", "DomainObjectType", "Id", "Name", "ObjectType",
                "ParentPortID", "ParentPortType", "PortMonitoringFlags", "PortMonitoringFlagsForProcessor",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // Season maps start and end month/day fields under ParentTimeClockID. All of them are
            // written to both targets.
            Properties(AddWriterInfoItem(ObjectType.Season, "ins_Season", "del_Season", "upd_Season", "sel_SeasonAll"),
                "DatabaseRevision", "DescriptionStringID", "DescriptionVisualID", "DesignRevision", "EndDayOfEndMonth",
                "EndMonth", "Id", "Name", "ParentTimeClockID", "SortOrder", "StartDayOfStartMonth", "StartMonth",
                "WhereUsedId");
            // DeletedDomainObject maps just seven names: identity, revisions, parent and
            // SortOrder. There is no Name and no WhereUsedId.
            Properties(AddWriterInfoItem(ObjectType.DeletedDomainObject, "ins_DeletedDomainObject", "del_DeletedDomainObject", "upd_DeletedDomainObject", "sel_DeletedDomainObjectAll"),
                "DatabaseRevision", "DesignRevision", "Id", "ObjectType", "ParentId", "ParentType", "SortOrder");
            // IRControlGroup carries only the common identity and template fields, all shared.
            Properties(AddWriterInfoItem(ObjectType.IRControlGroup, "ins_IRControlGroup", "del_IRControlGroup", "upd_IRControlGroup", "sel_IRControlGroupAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentID", "ParentType",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // TemplateAssignment ties to its parent through ParentButtonGroupTemplateID. It lists
            // no ObjectType name.
            Properties(AddWriterInfoItem(ObjectType.TemplateAssignment, "ins_TemplateAssignment", "del_TemplateAssignment", "upd_TemplateAssignment", "sel_TemplateAssignmentAll"),
                "AssignableObjectID", "AssignableObjectType", "DatabaseRevision", "Id", "Name",
                "ParentButtonGroupTemplateID", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // RoutineEventAssociation links a daily routine to an event through
            // ParentDailyRoutineID and TimeClockEventAssignedToID. All of its names are shared.
            Properties(AddWriterInfoItem(ObjectType.RoutineEventAssociation, "ins_RoutineEventAssociation", "del_RoutineEventAssociation", "upd_RoutineEventAssociation", "sel_RoutineEventAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "NeedsTransfer", "ObjectType",
                "ParentDailyRoutineID", "ParentDailyRoutineType", "SortOrder", "TimeClockEventAssignedToID",
                "TimeClockEventEnabled", "WhereUsedId");
            // ShadeGroup sends only VisorPositionForProcessor to the processor. VisorPosition and
            // the Hyperion settings ids are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.ShadeGroup, "ins_ShadeGroup", "del_ShadeGroup", "upd_ShadeGroup", "sel_ShadeGroupAll"),
                "BACNetId", "DatabaseRevision", "DesignRevision", "EndOfDayPresetNumber", "Fabric",
                "FacingDirectionId", "GuaranteedExecutionRequired", "GuaranteedExecutionTimeout",
                "HyperionBrightnessSettingsAssignedTo", "HyperionHoldVisorOverrideSettingsAssignedTo",
                "HyperionIndirectBrightnessSettingsAssignedTo", "HyperionShadowSettingsAssignedTo", "Id",
                "IntegrationId", "IsHyperionBrightnessSensorOverrideEnabled", "IsHyperionHoldVisorOverrideEnabled",
                "IsHyperionShadowSensorOverrideEnabled", "Name", "NaturalLightOptimizerShowID", "NeedsTransfer",
                "ObjectActivationState", "ObjectType", "ParentId", "ParentType", "ShadeGroupAttributes",
                "ShadeGroupNumber", "ShadeType", "SortOrder", "SunriseDarkLowAngleCutOff", "SunriseDarkRampEnd",
                "SunriseDarkRampStart", "SunsetDarkLowAngleCutOff", "SunsetDarkRampEnd", "SunsetDarkRampStart",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "VisorPosition",
                "VisorPositionForProcessor", "WhereUsedId", "WindowTypeId", "Xid");
            // ShortFormMapNodeAddress uses procedures named "ShortFormPropertyAddressMap" and
            // passes true. Its upper-case names, such as PROPERTY_TYPE, become upper-case
            // parameters, and none is processor-only.
            Properties(AddWriterInfoItem(ObjectType.ShortFormMapNodeAddress, "ins_ShortFormPropertyAddressMap", "del_ShortFormPropertyAddressMap", "upd_ShortFormPropertyAddressMap", "sel_ShortFormPropertyAddressMapAll", true),
                "COMMUNICATION_MASTER_DEVICE_ID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "Id", "LinkAssignedToID", "Name", "ObjectType", "ParentID",
                "ParentType", "PROPERTY_TYPE", "PropertyAddress", "PropertySize", "REFERENCE_COMPONENT_NUMBER",
                "SHORT_FORM_PROPERTY_ADDRESS_MAP_INFO_ID", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // The ShortFormPropertyAddressMap type is paired with ShortFormMapNodeAddress. Both
            // enum values reach the procedures named for the second.
            AddWriterInfoItem(ObjectType.ShortFormMapNodeAddress, ObjectType.ShortFormPropertyAddressMap);
            // HyperionInfo keeps six light-level pairs. CompletelyBright, CompletelyCloudy,
            // MostlyBright, MostlyCloudy, PartiallyBright and PartiallyCloudy each have a plain
            // LightLevel name written to both targets and a _PROCESSOR twin written to the
            // processor only.
            Properties(AddWriterInfoItem(ObjectType.HyperionInfo, "ins_HyperionInfo", "del_HyperionInfo", "upd_HyperionInfo", "sel_HyperionInfoAll"),
                "BacNetId", "CompletelyBrightLightLevel", "CompletelyBrightLightLevel_PROCESSOR",
                "CompletelyCloudyLightLevel", "CompletelyCloudyLightLevel_PROCESSOR", "DatabaseRevision",
                "DefaultHyperionSettings", "DefaultWindowType", "DesignRevision", "FudgePosition", "FudgeTime", "Id",
                "IntegrationId", "MostlyBrightLightLevel", "MostlyBrightLightLevel_PROCESSOR",
                "MostlyCloudyLightLevel", "MostlyCloudyLightLevel_PROCESSOR", "Name", "NeedsTransfer", "ObjectType",
                "OvrdeModeDelayTimerSyncTime", "ParentDomainID", "ParentType", "PartiallyBrightLightLevel",
                "PartiallyBrightLightLevel_PROCESSOR", "PartiallyCloudyLightLevel",
                "PartiallyCloudyLightLevel_PROCESSOR", "SensorGroupingMethod", "SensorGrpAllowedPercentDiff",
                "SortOrder", "WhereUsedId");
            // HyperionSettings maps its schedule and shade-movement limits, such as
            // MaxShadeMovementsPerDay. None of these names is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.HyperionSettings, "ins_HyperionSettings", "del_HyperionSettings", "upd_HyperionSettings", "sel_HyperionSettingsAll"),
                "CivilTwilight", "DatabaseRevision", "DesignRevision", "HyperionBehavior", "HyperionBehaviorType",
                "HyperionEndBehaviour", "HyperionEndTimeOfDay", "HyperionScheduleType", "HyperionStartTimeOfDay", "Id",
                "MaxShadeMovementsPerDay", "MaxSunlightPenetration", "MinTimeBetweenShadeMovements", "Name",
                "NeedsTransfer", "NightTimeBlackoutPosition", "NightTimeSheerPosition", "ObjectType",
                "OffsetEndTimeOfDay", "OffsetStartTimeOfDay", "OverrideIndividualShadeGroup", "OverrideTime",
                "OverrideTimeType", "ParentID", "ParentObjectType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId",
                "WorkEnvironmentType", "WorkSurfaceHeight");
            // The GuestPresenceDetectionTemplate type uses procedures named "...TemplateSetting".
            // All of its names, IsDayNightWelcomeEnabled among them, are shared.
            Properties(AddWriterInfoItem(ObjectType.GuestPresenceDetectionTemplate, "ins_GuestPresenceDetectionTemplateSetting", "del_GuestPresenceDetectionTemplateSetting", "upd_GuestPresenceDetectionTemplateSetting", "sel_GuestPresenceDetectionTemplateSettingAll"),
                "DatabaseRevision", "DesignRevision", "Id", "IsDayNightWelcomeEnabled", "IsPropertyManagementEnabled",
                "Name", "ParentAreaTemplateId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "TimeoutPeriod", "WhereUsedId");
            // FacingDirection sends DirectionForProcessor to the processor only, and Direction to
            // both.
            Properties(AddWriterInfoItem(ObjectType.FacingDirection, "ins_FacingDirection", "del_FacingDirection", "upd_FacingDirection", "sel_FacingDirectionAll"),
                "DatabaseRevision", "DesignRevision", "Direction", "DirectionForProcessor", "Id", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // Facade maps only eight names, including AngleInDegrees. It omits the revision fields
            // and ObjectType.
            Properties(AddWriterInfoItem(ObjectType.Facade, "ins_Facade", "del_Facade", "upd_Facade", "sel_FacadeAll"),
                "AngleInDegrees", "DirectSunEndAdjustment", "DirectSunStartAdjustment", "Id", "Name", "ParentId",
                "ParentType", "SortOrder");
            // NaturalLightOptimizer maps just Id, Name, ParentId, ParentType and SortOrder, each
            // written to both targets.
            Properties(AddWriterInfoItem(ObjectType.NaturalLightOptimizer, "ins_NaturalLightOptimizer", "del_NaturalLightOptimizer", "upd_NaturalLightOptimizer", "sel_NaturalLightOptimizerAll"),
                "Id", "Name", "ParentId", "ParentType", "SortOrder");
            // NaturalLightOptimizerStage maps only four names and has no Name entry.
            Properties(AddWriterInfoItem(ObjectType.NaturalLightOptimizerStage, "ins_NaturalLightOptimizerStage", "del_NaturalLightOptimizerStage", "upd_NaturalLightOptimizerStage", "sel_NaturalLightOptimizerStageAll"),
                "Id", "ParentId", "ParentType", "SortOrder");
            // This programming entry links FacadeID to three stage ids, FadeFighterStageID,
            // PrivacyStageID and ViewStageID. All of them are shared.
            Properties(AddWriterInfoItem(ObjectType.NaturalLightOptimizerFadeFighterProgramming, "ins_NaturalLightOptimizerFadeFighterProgramming", "del_NaturalLightOptimizerFadeFighterProgramming", "upd_NaturalLightOptimizerFadeFighterProgramming", "sel_NaturalLightOptimizerFadeFighterProgrammingAll"),
                "FacadeID", "FadeFighterStageID", "Id", "Name", "ParentId", "ParentType", "PrivacyStageID",
                "SortOrder", "ViewStageID");
            // WindowType sends BaseHeightForProcessor and WindowHeightForProcessor to the
            // processor only. BaseHeight and WindowHeight are shared.
            Properties(AddWriterInfoItem(ObjectType.WindowType, "ins_WindowType", "del_WindowType", "upd_WindowType", "sel_WindowTypeAll"),
                "BaseHeight", "BaseHeightForProcessor", "DatabaseRevision", "DesignRevision",
                "EndOfDayBlackoutPresetNumber", "EndOfDaySheerPresetNumber", "Id", "IsDefault", "Name",
                "NeedsTransfer", "ObjectType", "ParentHyperionInfoID", "ParentType", "SortOrder", "WhereUsedId",
                "WindowHeight", "WindowHeightForProcessor");
            // IntegrationPortAreaAssociation sends ObjectType_Processor and
            // ParentDeviceType_Processor to the processor only. It has no plain ObjectType, so
            // ObjectType reaches the item only through the processor form.
            Properties(AddWriterInfoItem(ObjectType.IntegrationPortAreaAssociation, "ins_IntegrationPortAreaAssociation", "del_IntegrationPortAreaAssociation", "upd_IntegrationPortAreaAssociation", "sel_IntegrationPortAreaAssociationAll"),
                "AreaAssociatedToID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType_Processor",
                "ParentDeviceType_Processor", "ParentIntegrationPortID", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // TelnetPortAreaAssociation, unlike its integration-port counterpart, lists a plain
            // ObjectType and no processor-suffixed names.
            Properties(AddWriterInfoItem(ObjectType.TelnetPortAreaAssociation, "ins_TelnetPortAreaAssociation", "del_TelnetPortAreaAssociation", "upd_TelnetPortAreaAssociation", "sel_TelnetPortAreaAssociationAll"),
                "AreaAssociatedToID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType",
                "ParentTelnetPortID", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // DeviceToolbox sends ObjectType_Processor, ParentID_Processor, ParentType_Processor
            // and SortOrder_Processor to the processor only. ParentID and SortOrder are shared.
            Properties(AddWriterInfoItem(ObjectType.DeviceToolbox, "ins_DeviceToolbox", "del_DeviceToolbox", "upd_DeviceToolbox", "sel_DeviceToolboxAll"),
                "ActionId", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType_Processor", "ParentID",
                "ParentID_Processor", "ParentType_Processor", "SortOrder", "SortOrder_Processor", "WhereUsedId");
            // DeviceBucket uses the same four processor-only names as DeviceToolbox, with
            // LegacyDevice in place of ActionId.
            Properties(AddWriterInfoItem(ObjectType.DeviceBucket, "ins_DeviceBucket", "del_DeviceBucket", "upd_DeviceBucket", "sel_DeviceBucketAll"),
                "DatabaseRevision", "DesignRevision", "Id", "LegacyDevice", "Name", "ObjectType_Processor", "ParentID",
                "ParentID_Processor", "ParentType_Processor", "SortOrder", "SortOrder_Processor", "WhereUsedId");
            // FamilyCategoryPlaceholder follows the DeviceToolbox pattern: four "_Processor" names
            // go to the processor only, and IsAuto and SelectedModelInfoId are shared.
            Properties(AddWriterInfoItem(ObjectType.FamilyCategoryPlaceholder, "ins_FamilyCategoryPlaceholder", "del_FamilyCategoryPlaceholder", "upd_FamilyCategoryPlaceholder", "sel_FamilyCategoryPlaceholderAll"),
                "DatabaseRevision", "DesignRevision", "FamilyCategoryInfoId", "Id", "IsAuto", "Name",
                "ObjectType_Processor", "ParentID", "ParentID_Processor", "ParentType_Processor",
                "SelectedModelInfoId", "SortOrder", "SortOrder_Processor", "WhereUsedId");
            // DaliEmergencyTestGroup maps day and time fields for its duration and function tests.
            // All of them are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.DaliEmergencyTestGroup, "ins_DaliEmergencyTestGroup", "del_DaliEmergencyTestGroup", "upd_DaliEmergencyTestGroup", "sel_DaliEmergencyTestGroupAll"),
                "DatabaseRevision", "DesignRevision", "DurationTestDayOfWeek", "DurationTestTimeOfDay",
                "FunctionTestDayOfWeek", "FunctionTestTimeOfDay", "Id", "IntegrationId", "Name", "NeedsTransfer",
                "ObjectType", "ParentDomainID", "ParentType", "SortOrder", "TestGroupNumber", "WhereUsedId");
            // RecurringExceptionSchedule maps recurrence and priority fields. None is
            // processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.RecurringExceptionSchedule, "ins_RecurringExceptionSchedule", "del_RecurringExceptionSchedule", "upd_RecurringExceptionSchedule", "sel_RecurringExceptionScheduleAll"),
                "AssociatedReusableRoutine", "DatabaseRevision", "DayOccurenceInMonth", "DayOrDate", "DesignRevision",
                "Id", "Name", "NeedsTransfer", "ObjectType", "ParentScheduleID", "ParentType", "Priority",
                "Recurrence", "RecurrenceType", "SortOrder", "StartDate", "StartMonth", "StartYear", "WhereUsedId");
            // AppDeviceToolbox passes true and maps five names. Nothing is paired with it in this
            // method.
            Properties(AddWriterInfoItem(ObjectType.AppDeviceToolbox, "ins_AppDeviceToolbox", "del_AppDeviceToolbox", "upd_AppDeviceToolbox", "sel_AppDeviceToolboxAll", true),
                "ActionId", "DeviceToolboxId", "Name", "ProductType", "ToolBoxData");
            // RemoteSwitchLegController has its own registration rather than a pairing with
            // SwitchLegController. It links to one through SwitchLegControllerAssignedToID.
            Properties(AddWriterInfoItem(ObjectType.RemoteSwitchLegController, "ins_RemoteSwitchLegController", "del_RemoteSwitchLegController", "upd_RemoteSwitchLegController", "sel_RemoteSwitchLegControllerAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentDeviceID", "ParentDeviceType",
                "SortOrder", "SwitchLegControllerAssignedToID", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // ChannelSwitchLegController adds AChannel, BChannel, CChannel and NumberOfChannels to
            // names much like SwitchLegController's. It passes no sixth argument, and every name
            // is shared.
            Properties(AddWriterInfoItem(ObjectType.ChannelSwitchLegController, "ins_ChannelSwitchLegController", "del_ChannelSwitchLegController", "upd_ChannelSwitchLegController", "sel_ChannelSwitchLegControllerAll"),
                "AccessoryControlType", "AChannel", "AssignedSwitchLegID", "BChannel", "CChannel",
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "CustomSortOrder", "DaliEmergencyTestGroupId", "DatabaseRevision", "DesignRevision",
                "DimmingCurveType", "Id", "IsInvalidLoadInterfaceSolution", "IsSpare", "Name", "NumberOfChannels",
                "ObjectType", "OutputNumber", "ParentId", "ParentType", "PowerBoosterChainCount",
                "PowerBoosterModelInfoId", "RaiseLowerConfiguration", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // The colour table maps NumberOfRows and its parent enclosure device. None of its
            // names is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.CyanMagentaYellowKeyColorTable, "ins_CyanMagentaYellowKeyColorTable", "del_CyanMagentaYellowKeyColorTable", "upd_CyanMagentaYellowKeyColorTable", "sel_CyanMagentaYellowKeyColorTableAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "NumberOfRows", "ObjectType",
                "ParentEnclosureDeviceID", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // Each table row maps CMYK and RGB values, such as CyanValue and RedValue. All of them
            // are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.CyanMagentaYellowKeyColorTableRow, "ins_CyanMagentaYellowKeyColorTableRow", "del_CyanMagentaYellowKeyColorTableRow", "upd_CyanMagentaYellowKeyColorTableRow", "sel_CyanMagentaYellowKeyColorTableRowAll"),
                "BlueValue", "CMYK_KeyValue", "ColorName", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "CyanValue", "DatabaseRevision", "DesignRevision",
                "GreenValue", "Id", "MagentaValue", "Name", "ObjectType", "ParentCyanMagentaYellowKeyColorTableID",
                "ParentType", "RedValue", "RowNumber", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "YellowValue");
            // TimeClockMode passes true. It has no Id entry; its key is written as
            // TimeClockModeID. PresetIdForProcessor goes to the processor only.
            Properties(AddWriterInfoItem(ObjectType.TimeClockMode, "ins_TimeClockMode", "del_TimeClockMode", "upd_TimeClockMode", "sel_TimeClockModeAll", true),
                "DatabaseRevision", "DesignRevision", "IsCatchUpMode", "Name", "ObjectType", "ParentDomainID",
                "ParentType", "PresetIdForProcessor", "RandomizedMinutes", "SortOrder", "TimeClockModeID",
                "TimeClockModeType", "WhereUsedId");
            // TimeClockEventModeAssociation links TimeClockEventID to TimeClockModeID. All of its
            // names are shared.
            Properties(AddWriterInfoItem(ObjectType.TimeClockEventModeAssociation, "ins_TimeClockEventModeAssociation", "del_TimeClockEventModeAssociation", "upd_TimeClockEventModeAssociation", "sel_TimeClockEventModeAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "NeedsTransfer", "ObjectType", "ParentId",
                "ParentType", "RandomizedMinutes", "SortOrder", "TimeClockEventID", "TimeClockModeID", "WhereUsedId");
            // LineItem sends ObjectType_Processor, ParentAreaID_Processor, ParentType_Processor
            // and SortOrder_Processor to the processor only. ParentAreaID, SortOrder, Quantity and
            // UnitCost are shared.
            Properties(AddWriterInfoItem(ObjectType.LineItem, "ins_LineItem", "del_LineItem", "upd_LineItem", "sel_LineItemAll"),
                "Color", "DatabaseRevision", "Description", "Id", "LineItemPropertiesType", "ModelNumber", "Name",
                "ObjectType_Processor", "ParentAreaID", "ParentAreaID_Processor", "ParentType_Processor", "Quantity",
                "SortOrder", "SortOrder_Processor", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "UnitCost", "WhereUsedId");
            // ContactInformation sends only SortOrder_Processor to the processor. Its contact
            // fields, and SortOrder itself, are shared.
            Properties(AddWriterInfoItem(ObjectType.ContactInformation, "ins_ContactInformation", "del_ContactInformation", "upd_ContactInformation", "sel_ContactInformationAll"),
                "Address", "CellNumber", "Company", "CompanyContactJobTitle", "CompanyContactName", "ContactName",
                "DatabaseRevision", "Description", "DesignRevision", "EmailAddress", "EmergencyEmailAddress",
                "EmergencyPhoneNumber", "FaxNumber", "Id", "IsPrimaryInstaller", "Name", "Notes", "ObjectType",
                "ParentID", "ParentProjectID", "ParentType", "PhoneNumber", "SortOrder", "SortOrder_Processor", "URL",
                "WhereUsedId");
            // EmitterChannelConfig maps CctMixingStrategy and its channel config id and type, none
            // of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.EmitterChannelConfig, "ins_EmitterChannelConfig", "del_EmitterChannelConfig", "upd_EmitterChannelConfig", "sel_EmitterChannelConfigAll"),
                "CctMixingStrategy", "ChannelConfigID", "ChannelConfigType", "Id", "Name", "ParentId", "ParentType",
                "SortOrder", "WhereUsedId", "Xid");
            // LoadTypeValues sends BoostPercentage_Processor, ObjectType_Processor,
            // ParentID_Processor, ParentType_Processor and SortOrder_Processor to the processor
            // only. BoostPercentage, ParentProjectID and SortOrder are shared.
            Properties(AddWriterInfoItem(ObjectType.LoadTypeValues, "ins_LoadTypeValues", "del_LoadTypeValues", "upd_LoadTypeValues", "sel_LoadTypeValuesAll"),
                "BoostPercentage", "BoostPercentage_Processor", "DatabaseRevision", "DesignRevision", "Id", "LoadType",
                "Name", "ObjectType_Processor", "ParentID_Processor", "ParentProjectID", "ParentType_Processor",
                "SortOrder", "SortOrder_Processor", "WhereUsedId");
            // Variable maps Scope, Type and DefaultStateId. All of them are written to both
            // targets.
            Properties(AddWriterInfoItem(ObjectType.Variable, "ins_Variable", "del_Variable", "upd_Variable", "sel_VariableAll"),
                "BACNetId", "DatabaseRevision", "DefaultStateId", "DesignRevision", "Id", "IntegrationId", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "Scope", "SortOrder", "Type", "WhereUsedId");
            // VariableState carries only common fields, all shared.
            Properties(AddWriterInfoItem(ObjectType.VariableState, "ins_VariableState", "del_VariableState", "upd_VariableState", "sel_VariableStateAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "NeedsTransfer", "ObjectType", "ParentId",
                "ParentType", "SortOrder", "WhereUsedId");
            // ConditionalState links a VariableStateId and ProgrammingModelId with LED states.
            // None of its names is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.ConditionalState, "ins_ConditionalState", "del_ConditionalState", "upd_ConditionalState", "sel_ConditionalStateAll"),
                "ActiveLedState", "DatabaseRevision", "DesignRevision", "Id", "InactiveLedState", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "ProgrammingModelId", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "VariableStateId",
                "WhereUsedId");
            // The SLSPMLigntingZone type uses procedures named "ZoneControlUI" and passes true.
            // ControlNumberForProcessor, IsRemoteZone_Processor and
            // LocalButtonPresetLevel_Processor go to the processor only.
            // LocalButtonDoubleTapPresetLevel has no suffix and is shared.
            Properties(AddWriterInfoItem(ObjectType.SLSPMLigntingZone, "ins_ZoneControlUI", "del_ZoneControlUI", "upd_ZoneControlUI", "sel_ZoneControlUIAll", true),
                "AssignedZoneID", "AssociatedSwitchLegControllerID", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ControlNumber", "ControlNumberForProcessor",
                "DatabaseRevision", "DesignRevision", "DMXChannelNumber", "DoubleTapFadeTimeOrRateValue",
                "DoubleTapFadeType", "Id", "IsRemoteZone", "IsRemoteZone_Processor", "IsSpare",
                "LocalButtonDoubleTapPresetLevel", "LocalButtonPresetLevel", "LocalButtonPresetLevel_Processor",
                "LongFadeToOffPrefadeTime", "LongFadeToOffTimeOrRateValue", "LongFadeToOffType", "Name", "ObjectType",
                "ParentId", "ParentType", "PressFadeOffTimeOrRateValue", "PressFadeOffType",
                "PressFadeOnTimeOrRateValue", "PressFadeOnType", "RaiseLowerRate", "SaveAlways",
                "SeeTempModeLedIntensityType", "SliderLowEndType", "SortOrder", "TemperatureLedIntensityType",
                "TemperatureUnitType", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId", "Xid", "ZoneOffIndicatorIntensity", "ZoneOnIndicatorIntensity");
            // This call and the five after it pair SLSPMSceneZone, SLSPMShadeZone, ZoneControlUI,
            // HeatingVentilationAirConditioningZoneControlUI, SliderZoneControlUI and
            // DMXChannelZoneControlUI with SLSPMLigntingZone.
            AddWriterInfoItem(ObjectType.SLSPMLigntingZone, ObjectType.SLSPMSceneZone);
            AddWriterInfoItem(ObjectType.SLSPMLigntingZone, ObjectType.SLSPMShadeZone);
            AddWriterInfoItem(ObjectType.SLSPMLigntingZone, ObjectType.ZoneControlUI);
            AddWriterInfoItem(ObjectType.SLSPMLigntingZone, ObjectType.HeatingVentilationAirConditioningZoneControlUI);
            AddWriterInfoItem(ObjectType.SLSPMLigntingZone, ObjectType.SliderZoneControlUI);
            AddWriterInfoItem(ObjectType.SLSPMLigntingZone, ObjectType.DMXChannelZoneControlUI);
            // FaceplateSystemGroupColor sends ParentProjectID_Processor and SortOrder_Processor to
            // the processor only. The similarly named FaceplateSystemColor gets only the
            // procedure-less processor row at the end of this method.
            Properties(AddWriterInfoItem(ObjectType.FaceplateSystemGroupColor, "ins_FaceplateSystemGroupColor", "del_FaceplateSystemGroupColor", "upd_FaceplateSystemGroupColor", "sel_FaceplateSystemGroupColorAll"),
                "ColorInfo", "DatabaseRevision", "DesignRevision", "FaceplateSystemGroupInfo", "HasTranslucentLid",
                "Id", "Name", "ObjectType", "ParentProjectID", "ParentProjectID_Processor", "ParentType", "SortOrder",
                "SortOrder_Processor", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // DeviceSensorAssociation links SensorID with SensorSortOrder under ParentDeviceID.
            // All of its names are shared.
            Properties(AddWriterInfoItem(ObjectType.DeviceSensorAssociation, "ins_DeviceSensorAssociation", "del_DeviceSensorAssociation", "upd_DeviceSensorAssociation", "sel_DeviceSensorAssociationAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "DeviceSensorAssociationInfoID", "Id", "Name", "ObjectType",
                "ParentDeviceID", "ParentType", "SensorID", "SensorSortOrder", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // TouchscreenDeviceUserInterface sends ComponentNumberForProcessor to the processor
            // only. Its backlight, LED and timeout fields are shared.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenDeviceUserInterface, "ins_TouchscreenDeviceUserInterface", "del_TouchscreenDeviceUserInterface", "upd_TouchscreenDeviceUserInterface", "sel_TouchscreenDeviceUserInterfaceAll"),
                "ActiveBacklight", "ActiveLedIntensity", "AudibleClickLevel", "CommunicationsMasterDeviceID",
                "ComponentNumber", "ComponentNumberForProcessor", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DefaultAreaId", "DesignRevision", "Id", "InactiveBacklightIntensity",
                "InactiveLedIntensity", "Name", "ObjectType", "ParentDynamicKeypadID", "ParentType", "SortOrder",
                "StandbyTimeout", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "ThemeId", "TimeOutPageId", "WhereUsedId");
            // TouchscreenAreaUserInterface sends ComponentNumberForProcessor to the processor
            // only. AreaAssignedToID and DisplayAreaName are shared.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenAreaUserInterface, "ins_TouchscreenAreaUserInterface", "del_TouchscreenAreaUserInterface", "upd_TouchscreenAreaUserInterface", "sel_TouchscreenAreaUserInterfaceAll"),
                "AreaAssignedToID", "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberForProcessor",
                "ComponentNumberInCommunicationsMaster", "DatabaseRevision", "DefaultFunctionGroupId",
                "DesignRevision", "DisplayAreaName", "Id", "Name", "ObjectType",
                "ParentTouchscreenDeviceUserInterfaceID", "ParentType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // TouchscreenFunctionGroup sends ComponentNumberForProcessor to the processor only.
            // FunctionGroupText and IncludeZoneOrShades go to both targets.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenFunctionGroup, "ins_TouchscreenFunctionGroup", "del_TouchscreenFunctionGroup", "upd_TouchscreenFunctionGroup", "sel_TouchscreenFunctionGroupAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberForProcessor",
                "ComponentNumberInCommunicationsMaster", "DatabaseRevision", "DesignRevision", "FGImageID",
                "FunctionGroupInfoId", "FunctionGroupText", "FunctionGroupType", "Id", "IncludeZoneOrShades", "Name",
                "ObjectType", "ParentID", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // TouchscreenKeypadUserInterface sends ComponentNumberForProcessor and
            // TouchscreenKeypadInfoId_Processor to the processor only. TouchscreenKeypadInfoId is
            // shared.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenKeypadUserInterface, "ins_TouchscreenKeypadUserInterface", "del_TouchscreenKeypadUserInterface", "upd_TouchscreenKeypadUserInterface", "sel_TouchscreenKeypadUserInterfaceAll"),
                "CommunicationsMasterDeviceID", "ComponentNumberForProcessor", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "Id", "KeypadImage", "KeypadText", "Name", "ObjectType",
                "PageIndexInGroup", "PageTemplateId", "ParentTouchscreenFunctionGroupID", "ParentType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "TouchscreenKeypadInfoId", "TouchscreenKeypadInfoId_Processor", "WhereUsedId");
            // TouchscreenZoneUserInterface passes true. ComponentNumberForProcessor goes to the
            // processor only, and ZoneObjectId and ZoneType are shared.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenZoneUserInterface, "ins_TouchscreenZoneUserInterface", "del_TouchscreenZoneUserInterface", "upd_TouchscreenZoneUserInterface", "sel_TouchscreenZoneUserInterfaceAll", true),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberForProcessor",
                "ComponentNumberInCommunicationsMaster", "DatabaseRevision", "DesignRevision", "DisplayZoneName", "Id",
                "Name", "ObjectType", "PageIndex", "ParentTouchscreenFunctionGroupID", "ParentType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "TouchscreenPageTemplateType", "WhereUsedId", "ZoneImageID", "ZoneObjectId", "ZoneType");
            // TouchscreenButtonUserInterface sends ButtonIconIndexForProcessor and
            // ComponentNumberForProcessor to the processor only. ButtonIconIndex and
            // NavigateToComponentNum are shared.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenButtonUserInterface, "ins_TouchscreenButtonUserInterface", "del_TouchscreenButtonUserInterface", "upd_TouchscreenButtonUserInterface", "sel_TouchscreenButtonUserInterfaceAll"),
                "ButtonIconIndex", "ButtonIconIndexForProcessor", "ButtonText", "CommunicationsMasterDeviceID",
                "ComponentNumberForProcessor", "ComponentNumberInCommunicationsMaster", "DatabaseRevision",
                "DesignRevision", "Id", "Name", "NavigateToComponentNum", "ObjectType", "ParentDynamicKeypadButtonID",
                "ParentType", "PositionInTemplate", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // HvacDailySchedule maps DaysAssignedTo and ScheduleEnabled. Every name is handed over
            // under its exact spelling, and none ends in a processor suffix.
            Properties(AddWriterInfoItem(ObjectType.HvacDailySchedule, "ins_HvacDailySchedule", "del_HvacDailySchedule", "upd_HvacDailySchedule", "sel_HvacDailyScheduleAll"),
                "CommunicationsMasterDeviceID", "ComponentNumberInCommunicationsMaster", "ComponentNumbr",
                "DatabaseRevision", "DaysAssignedTo", "DesignRevision", "Id", "Name", "ObjectType", "ParentID",
                "ParentType", "ScheduleEnabled", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // HvacScheduleEvent sends CoolSetPoint_Processor and HeatSetPoint_Processor to the
            // processor only. The plain set points, EventTimeHours and EventTimeMinutes are
            // shared.
            Properties(AddWriterInfoItem(ObjectType.HvacScheduleEvent, "ins_HvacScheduleEvent", "del_HvacScheduleEvent", "upd_HvacScheduleEvent", "sel_HvacScheduleEventAll"),
                "CommunicationsMasterDeviceID", "ComponentNumber", "ComponentNumberInCommunicationsMaster",
                "CoolSetPoint", "CoolSetPoint_Processor", "DatabaseRevision", "DesignRevision", "EventEnabled",
                "EventTime", "EventTimeHours", "EventTimeMinutes", "HardwareEventIndex", "HeatSetPoint",
                "HeatSetPoint_Processor", "HvacScheduleEventInfoID", "Id", "Name", "ObjectType", "ParentID",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // PowerSupplyOutput maps OutputNumber with the common fields, all written to both
            // targets.
            Properties(AddWriterInfoItem(ObjectType.PowerSupplyOutput, "ins_PowerSupplyOutput", "del_PowerSupplyOutput", "upd_PowerSupplyOutput", "sel_PowerSupplyOutputAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "OutputNumber", "ParentID",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // PowerSupplyLinkAssociation maps LinkAssignedToID and LinkAssociationIdentifier, none
            // of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.PowerSupplyLinkAssociation, "ins_PowerSupplyLinkAssociation", "del_PowerSupplyLinkAssociation", "upd_PowerSupplyLinkAssociation", "sel_PowerSupplyLinkAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "LinkAssignedToID", "LinkAssociationIdentifier", "Name",
                "ObjectType", "ParentDeviceID", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // PowerInterfaceAssignment sends Name_Processor and ParentID_Processor to the
            // processor only. Name and ParentSwitchLegControllerID are shared.
            Properties(AddWriterInfoItem(ObjectType.PowerInterfaceAssignment, "ins_PowerInterfaceAssignment", "del_PowerInterfaceAssignment", "upd_PowerInterfaceAssignment", "sel_PowerInterfaceAssignmentAll"),
                "DatabaseRevision", "DesignRevision", "Id", "LoadInterfaceModelInfoId", "Name", "Name_Processor",
                "NumberOfFixtures", "ObjectType", "ParentID_Processor", "ParentSwitchLegControllerID", "ParentType",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // TouchscreenLabelUserInterface sends ComponentNumberForProcessor and
            // PositionInTemplateForProcessor to the processor only. LabelText and
            // PositionInTemplate are shared.
            Properties(AddWriterInfoItem(ObjectType.TouchscreenLabelUserInterface, "ins_TouchscreenLabelUserInterface", "del_TouchscreenLabelUserInterface", "upd_TouchscreenLabelUserInterface", "sel_TouchscreenLabelUserInterfaceAll"),
                "CommunicationsMasterDeviceID", "ComponentNumberForProcessor", "ComponentNumberInCommunicationsMaster",
                "DatabaseRevision", "DesignRevision", "Id", "LabelText", "Name", "ObjectType",
                "ParentTouchscreenAudioKeypadUIID", "ParentType", "PositionInTemplate",
                "PositionInTemplateForProcessor", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // ThirdPartyDevice sends only PortNumberForProcessor to the processor. PortNumber,
            // Parity, ThirdPartyLogin and ThirdPartyPassword are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.ThirdPartyDevice, "ins_ThirdPartyDevice", "del_ThirdPartyDevice", "upd_ThirdPartyDevice", "sel_ThirdPartyDeviceAll"),
                "BACNetId", "BaudRate", "CommunicationMode", "CommunicationsMasterDeviceID",
                "CommunicationsMasterDeviceType", "DatabaseRevision", "DesignRevision", "DeviceClass", "DeviceType",
                "DisplayName", "Guid", "HardwareRevision", "Id", "InputReceived", "IntegrationDeviceConnectionType",
                "IntegrationID", "InterMessageDelay", "IPAddress", "IsEmergencyController", "IsManuallyProgrammed",
                "IsSceneSaveEnabled", "LinkNumber", "ModelInfoID", "ModelIsLocked", "Name", "Notes",
                "NumberOfComponents", "ObjectType", "OrderOnCommunicationLink", "ParentId", "ParentType", "Parity",
                "PortNumber", "PortNumberForProcessor", "Position", "PowerSupplyOutputAssignedToID",
                "ProcessorAddress", "ProcessorAssignedToID", "ProgrammingId", "QuickTestStatus", "RefCommandSetId",
                "RFDeviceSlot", "SerialNumber", "SerialNumberAsString", "SerialNumberState", "SortOrder", "SystemID",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "ThirdPartyLogin",
                "ThirdPartyPassword", "Version", "VersionString", "WhereUsedId");
            // BelridorConnectBridge has no processor-suffixed name. EncData, EncKey and PublicKey,
            // for example, go to both targets as "@EncData" and so on.
            Properties(AddWriterInfoItem(ObjectType.BelridorConnectBridge, "ins_BelridorConnectBridge", "del_BelridorConnectBridge", "upd_BelridorConnectBridge", "sel_BelridorConnectBridgeAll"),
                "BACNetId", "CommunicationsMasterDeviceID", "CommunicationsMasterDeviceType", "DatabaseRevision",
                "DefaultGateway", "DesignRevision", "DeviceClass", "DeviceType", "DHCPEnabled", "DisplayName",
                "EncData", "EncKey", "Guid", "HardwareRevision", "Id", "InputReceived", "IntegrationID", "IPAddress",
                "IsEmergencyController", "IsManuallyProgrammed", "IsSceneSaveEnabled", "LinkNumber", "MacAddress",
                "ModelInfoID", "ModelIsLocked", "Name", "Notes", "NumberOfComponents", "ObjectType",
                "OrderOnCommunicationLink", "ParentId", "ParentType", "Position", "PowerSupplyOutputAssignedToID",
                "ProcessorAddress", "ProcessorSystemAssignedToId", "ProgrammingId", "PublicKey", "QuickTestStatus",
                "RFDeviceSlot", "SerialNumber", "SerialNumberAsString", "SerialNumberState", "SortOrder", "SubnetMask",
                "SystemID", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // IntegrationCommandSet maps its terminator settings, RS232TerminatorString among
            // them. All of them are shared.
            Properties(AddWriterInfoItem(ObjectType.IntegrationCommandSet, "ins_IntegrationCommandSet", "del_IntegrationCommandSet", "upd_IntegrationCommandSet", "sel_IntegrationCommandSetAll"),
                "DatabaseRevision", "DesignRevision", "FormatEntered", "Id", "Name", "ObjectType", "ParentID",
                "ParentType", "RS232TerminatorString", "RSTerminatorLength", "RSTerminatorString", "SortOrder",
                "WhereUsedId");
            // IntegrationCommand maps CommandNumber, Data, NumBytes and Periodicity, none of them
            // processor-only.
            Properties(AddWriterInfoItem(ObjectType.IntegrationCommand, "ins_IntegrationCommand", "del_IntegrationCommand", "upd_IntegrationCommand", "sel_IntegrationCommandAll"),
                "CommandNumber", "Data", "DatabaseRevision", "DesignRevision", "Direction", "Id", "Name", "NumBytes",
                "ObjectType", "ParentIntegrationCommandSetID", "ParentType", "Periodicity", "SortOrder", "Type",
                "UserFormattedString", "WhereUsedId");
            // IntegrationCommandArgument maps FieldIndex and its reference ids. All of them are
            // written to both targets.
            Properties(AddWriterInfoItem(ObjectType.IntegrationCommandArgument, "ins_IntegrationCommandArgument", "del_IntegrationCommandArgument", "upd_IntegrationCommandArgument", "sel_IntegrationCommandArgumentAll"),
                "FieldIndex", "Id", "ObjectType", "ParentID", "ParentType", "RefObjectIdOwner",
                "RefProDescriptionObjectId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "Type", "WhereUsedId");
            // User has no processor-only name. ProcSalt starts with "Proc" but ends in "Salt", so
            // it is shared along with Salt, Passcode and Password.
            Properties(AddWriterInfoItem(ObjectType.User, "ins_User", "del_User", "upd_User", "sel_UserAll"),
                "AccessType", "AreAllTimeClocksAccessible", "AttemptsRemaining", "ContextName", "ContextType",
                "DatabaseRevision", "DesignRevision", "EmailAddress", "FirstName", "Id", "IsActive", "IsLocked",
                "IsPasscodeChangeRequired", "LastLogInFailedTime", "LastName", "LoginId", "ObjectType", "ParentID",
                "ParentType", "Passcode", "Password", "ProcSalt", "PromptChangePassword", "Role", "Salt", "SortOrder",
                "WhereUsedId");
            // AvailableOption maps AvailableOptionInfoId and IsAuto with the common fields.
            Properties(AddWriterInfoItem(ObjectType.AvailableOption, "ins_AvailableOption", "del_AvailableOption", "upd_AvailableOption", "sel_AvailableOptionAll"),
                "AvailableOptionInfoId", "DatabaseRevision", "DesignRevision", "Id", "IsAuto", "Name", "ObjectType",
                "ParentID", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // ManualControlTemplateSetting ties to ParentAreaTemplateId. It has no
            // processor-suffixed name.
            Properties(AddWriterInfoItem(ObjectType.ManualControlTemplateSetting, "ins_ManualControlTemplateSetting", "del_ManualControlTemplateSetting", "upd_ManualControlTemplateSetting", "sel_ManualControlTemplateSettingAll"),
                "ControlType", "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentAreaTemplateId", "SortOrder",
                "StndAlnQSTmplBtnGrpInfoId", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // SecuredAccessTemplateSetting passes true and maps eight names. The
            // templateSecuredAccessSetting type, with its lower-case first letter, is paired with
            // it next.
            Properties(AddWriterInfoItem(ObjectType.SecuredAccessTemplateSetting, "ins_SecuredAccessTemplateSetting", "del_SecuredAccessTemplateSetting", "upd_SecuredAccessTemplateSetting", "sel_SecuredAccessTemplateSettingAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentAreaTemplateId", "SortOrder",
                "StndAlnQSTmplBtnGrpInfoId", "WhereUsedId");
            // The templateSecuredAccessSetting enum value is paired exactly as it is spelled. It
            // gets no property list of its own.
            AddWriterInfoItem(ObjectType.SecuredAccessTemplateSetting, ObjectType.templateSecuredAccessSetting);
            // The AfterHourTemplateSettings type uses procedures spelled
            // "AfterHourTemplateSetting" and passes true. No pairing follows it.
            Properties(AddWriterInfoItem(ObjectType.AfterHourTemplateSettings, "ins_AfterHourTemplateSetting", "del_AfterHourTemplateSetting", "upd_AfterHourTemplateSetting", "sel_AfterHourTemplateSettingAll", true),
                "BlinkWarnTimeout", "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentAreaTemplateId",
                "SensorTimeout", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // HyperionTemplateSettings maps facade angle and shade heights under
            // ParentAreaTemplateId. All of them are shared.
            Properties(AddWriterInfoItem(ObjectType.HyperionTemplateSettings, "ins_HyperionTemplateSettings", "del_HyperionTemplateSettings", "upd_HyperionTemplateSettings", "sel_HyperionTemplateSettingsAll"),
                "DatabaseRevision", "DesignRevision", "FacadeAngle", "HyperionOverride", "Id",
                "MaxSunlightPenetration", "MinInterval", "Name", "OverrideTime", "ParentAreaTemplateId",
                "ShadeCloseHeight", "ShadeOpenHeight", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "WorkSurfaceHeight");
            // NaturalLightOptimizerTemplateSettings maps lift and tilt levels. It has no SortOrder
            // or revision entries.
            Properties(AddWriterInfoItem(ObjectType.NaturalLightOptimizerTemplateSettings, "ins_NaturalLightOptimizerTemplateSettings", "del_NaturalLightOptimizerTemplateSettings", "upd_NaturalLightOptimizerTemplateSettings", "sel_NaturalLightOptimizerTemplateSettingsAll"),
                "FadefighterLiftLevel", "FadefighterTiltLevel", "Id", "Name", "NLOTemplateOverride",
                "NLOTemplateSupportsTilt", "ParentAreaTemplateId", "PrivacyLiftLevel", "PrivacyTiltLevel",
                "ViewLiftLevel", "ViewTiltLevel");
            // ShadeGroupSensorAssociation links SensorAssignedToID and SensorBaseType. None of its
            // names is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.ShadeGroupSensorAssociation, "ins_ShadeGroupSensorAssociation", "del_ShadeGroupSensorAssociation", "upd_ShadeGroupSensorAssociation", "sel_ShadeGroupSensorAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "NeedsTransfer", "ObjectType", "ParentID",
                "ParentType", "SensorAssignedToID", "SensorBaseType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // HyperionOverrideSettings passes true. LightLevelThreshold_PROCESSOR and
            // VisorPositionForProcessor go to the processor only, matching the two different
            // suffix tests. LightLevelThreshold and VisorPosition are shared.
            Properties(AddWriterInfoItem(ObjectType.HyperionOverrideSettings, "ins_HyperionOverrideSettings", "del_HyperionOverrideSettings", "upd_HyperionOverrideSettings", "sel_HyperionOverrideSettingsAll", true),
                "DatabaseRevision", "DesignRevision", "Hysteresis", "Id", "LightLevelThreshold",
                "LightLevelThreshold_PROCESSOR", "Name", "NeedsTransfer", "ObjectType", "ParentID", "ParentObjectType",
                "SortOrder", "SunnyThreshold", "SunnyTimeOut", "SunriseDarkLowAngleCutOff", "SunriseDarkRampEnd",
                "SunriseDarkRampStart", "SunsetDarkLowAngleCutOff", "SunsetDarkRampEnd", "SunsetDarkRampStart",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeUntilOverride",
                "VisorPosition", "VisorPositionForProcessor", "WhereUsedId");
            // This call and the four after it pair the area, shade-group and facade override types
            // and the two brightness-settings types with HyperionOverrideSettings.
            // HyperionHoldVisorOverrideSettings and HyperionShadowSettings are registered
            // separately later.
            AddWriterInfoItem(ObjectType.HyperionOverrideSettings, ObjectType.HyperionAreaOverrideSettings);
            AddWriterInfoItem(ObjectType.HyperionOverrideSettings, ObjectType.HyperionShadeGroupOverrideSettings);
            AddWriterInfoItem(ObjectType.HyperionOverrideSettings, ObjectType.HyperionFacadeOverrideSettings);
            AddWriterInfoItem(ObjectType.HyperionOverrideSettings, ObjectType.HyperionBrightnessSettings);
            AddWriterInfoItem(ObjectType.HyperionOverrideSettings, ObjectType.HyperionIndirectBrightnessSettings);
            // OccupancyTemplateSettings uses procedures spelled "OccupancyTemplateSetting". It
            // maps OccupiedLevel and UnOccupiedLevel, each under that exact casing.
            Properties(AddWriterInfoItem(ObjectType.OccupancyTemplateSettings, "ins_OccupancyTemplateSetting", "del_OccupancyTemplateSetting", "upd_OccupancyTemplateSetting", "sel_OccupancyTemplateSettingAll"),
                "DatabaseRevision", "DesignRevision", "HasGracePeriod", "HasPreCondition", "Id", "IsOccupancyEnabled",
                "Name", "ObjectType", "OccupiedLevel", "ParentAreaTemplateId", "ParentType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeOut", "UnOccupiedLevel",
                "WhereUsedId");
            // Trigger maps TriggerType with the common fields, none of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.Trigger, "ins_Trigger", "del_Trigger", "upd_Trigger", "sel_TriggerAll"),
                "DatabaseRevision", "DesignRevision", "Id", "ObjectType", "ParentId", "ParentType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TriggerType",
                "WhereUsedId");
            // The ZoneAction type uses procedures named "ActionBase" and passes true. SceneAction
            // and VariableAction are paired with it next.
            Properties(AddWriterInfoItem(ObjectType.ZoneAction, "ins_ActionBase", "del_ActionBase", "upd_ActionBase", "sel_ActionBaseAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "Notes", "ObjectType", "ParentId", "ParentType",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // SceneAction and VariableAction are paired with ZoneAction in this call and the next.
            // ConditionalAction, DelayAction and ExecutionAction each have a registration of their
            // own.
            AddWriterInfoItem(ObjectType.ZoneAction, ObjectType.SceneAction);
            AddWriterInfoItem(ObjectType.ZoneAction, ObjectType.VariableAction);
            // The TimeEvaluation type uses procedures named "EvaluationBase" and passes true.
            // EvaluationOperator is its one type-specific name.
            Properties(AddWriterInfoItem(ObjectType.TimeEvaluation, "ins_EvaluationBase", "del_EvaluationBase", "upd_EvaluationBase", "sel_EvaluationBaseAll", true),
                "DatabaseRevision", "DesignRevision", "EvaluationOperator", "Id", "ObjectType", "ParentId",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // VariableEvaluation and StateEvaluation are paired with TimeEvaluation in this call
            // and the next.
            AddWriterInfoItem(ObjectType.TimeEvaluation, ObjectType.VariableEvaluation);
            AddWriterInfoItem(ObjectType.TimeEvaluation, ObjectType.StateEvaluation);
            // DaylightingTemplateSettings uses the "DaylightingTemplateSetting" procedures and
            // passes true. Nothing is paired with it.
            Properties(AddWriterInfoItem(ObjectType.DaylightingTemplateSettings, "ins_DaylightingTemplateSetting", "del_DaylightingTemplateSetting", "upd_DaylightingTemplateSetting", "sel_DaylightingTemplateSettingAll", true),
                "DatabaseRevision", "DesignRevision", "DesiredLightLevel", "HasAdvancedSettings", "HasDaylightToOff",
                "Id", "IsAlwaysEnabled", "IsDaylightHarvestingEnabled", "Name", "ParentAreaTemplateId", "SortOrder",
                "TargetSetPoint", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId", "WorkSurfaceHeight");
            // ProjectPreference sends IdForProcessor to the processor only. Id and PreferenceValue
            // are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.ProjectPreference, "ins_ProjectPreference", "del_ProjectPreference", "upd_ProjectPreference", "sel_ProjectPreferenceAll"),
                "Group", "Id", "IdForProcessor", "Name", "ObjectType", "PreferenceValue");
            // UserPreference sends IdForProcessor to the processor only. PreferenceGroup,
            // PreferenceName and PreferenceValue are shared.
            Properties(AddWriterInfoItem(ObjectType.UserPreference, "ins_UserPreference", "del_UserPreference", "upd_UserPreference", "sel_UserPreferenceAll"),
                "Group", "Id", "IdForProcessor", "Name", "ObjectType", "PreferenceGroup", "PreferenceInfoID",
                "PreferenceName", "PreferenceValue");
            // UserPreferenceAssociation maps six names, including UserPreferenceId, with no
            // processor suffix.
            Properties(AddWriterInfoItem(ObjectType.UserPreferenceAssociation, "ins_UserPreferenceAssociation", "del_UserPreferenceAssociation", "upd_UserPreferenceAssociation", "sel_UserPreferenceAssociationAll"),
                "Id", "ObjectType", "ParentId", "SortOrder", "UserPreferenceId", "WhereUsedId");
            // AlertSettings maps its daily, weekly and monthly notification times. All of them are
            // written to both targets.
            Properties(AddWriterInfoItem(ObjectType.AlertSettings, "ins_AlertSettings", "del_AlertSettings", "upd_AlertSettings", "sel_AlertSettingsAll"),
                "DatabaseRevision", "Id", "ObjectType", "OnceADayNotificationTime", "OnceAMonthNotificationDay",
                "OnceAMonthNotificationTime", "OnceAWeekNotificationDay", "OnceAWeekNotificationTime",
                "ParentProjectID", "ParentType", "SortOrder", "UserAssignedTo", "WhereUsedId");
            // AlertConfiguration maps AlertConfigType, AssortedData and IsEnabled, none of them
            // processor-only.
            Properties(AddWriterInfoItem(ObjectType.AlertConfiguration, "ins_AlertConfiguration", "del_AlertConfiguration", "upd_AlertConfiguration", "sel_AlertConfigurationAll"),
                "AlertConfigType", "AssortedData", "DatabaseRevision", "Id", "IsEnabled", "ObjectType", "ParentId",
                "ParentType", "SortOrder", "WhereUsedId");
            // AreaAlertConfigurationAssociation passes true. Nothing in this method is paired with
            // it.
            Properties(AddWriterInfoItem(ObjectType.AreaAlertConfigurationAssociation, "ins_AreaAlertConfigurationAssociation", "del_AreaAlertConfigurationAssociation", "upd_AreaAlertConfigurationAssociation", "sel_AreaAlertConfigurationAssociationAll", true),
                "AreaAssignedToID", "DatabaseRevision", "Id", "ObjectType", "ParentAlertConfigID", "ParentType",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "UAAlConfigAssignedToID", "WhereUsedId");
            // UserAreaAlertConfigurationAssociation maps eight plain names,
            // UserAlertConfigIdAssgnd among them.
            Properties(AddWriterInfoItem(ObjectType.UserAreaAlertConfigurationAssociation, "ins_UserAreaAlertConfigurationAssociation", "del_UserAreaAlertConfigurationAssociation", "upd_UserAreaAlertConfigurationAssociation", "sel_UserAreaAlertConfigurationAssociationAll"),
                "DatabaseRevision", "Id", "ObjectType", "ParentType", "ParentUserAreaAlertConfigID", "SortOrder",
                "UserAlertConfigIdAssgnd", "WhereUsedId");
            // UserAlertConfiguration passes true and maps UserNotificationFrequency under
            // ParentUserID.
            Properties(AddWriterInfoItem(ObjectType.UserAlertConfiguration, "ins_UserAlertConfiguration", "del_UserAlertConfiguration", "upd_UserAlertConfiguration", "sel_UserAlertConfigurationAll", true),
                "DatabaseRevision", "Id", "ObjectType", "ParentType", "ParentUserID", "SortOrder",
                "UserNotificationFrequency", "WhereUsedId");
            // UserAreaAlertConfiguration maps seven names under ParentDomainID, all shared.
            Properties(AddWriterInfoItem(ObjectType.UserAreaAlertConfiguration, "ins_UserAreaAlertConfiguration", "del_UserAreaAlertConfiguration", "upd_UserAreaAlertConfiguration", "sel_UserAreaAlertConfigurationAll"),
                "DatabaseRevision", "Id", "ObjectType", "ParentDomainID", "ParentType", "SortOrder", "WhereUsedId");
            // EmailServerSettings maps server, port and sender fields. Password and UserName have
            // no processor twins here and are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.EmailServerSettings, "ins_EmailServerSettings", "del_EmailServerSettings", "upd_EmailServerSettings", "sel_EmailServerSettingsAll"),
                "AliasName", "DatabaseRevision", "Id", "IsAuthenticationRequired", "IsSslEncryptionRequired",
                "ObjectType", "ParentProjectID", "Password", "PortNumber", "SenderEmail", "ServerName", "SortOrder",
                "UserName", "WhereUsedId");
            // TimeClockVerificationSettings sends SensorThreshold_Processor to the processor only,
            // and SensorThreshold to both.
            Properties(AddWriterInfoItem(ObjectType.TimeClockVerificationSettings, "ins_TimeClockVerificationSettings", "del_TimeClockVerificationSettings", "upd_TimeClockVerificationSettings", "sel_TimeClockVerificationSettingsAll"),
                "DatabaseRevision", "Id", "NeedsTransfer", "ObjectActivationState", "ParentType", "SensorThreshold",
                "SensorThreshold_Processor", "SortOrder", "WhereUsedId");
            // The ThirdPartyHVAC type uses procedures named "ThirdPartyHVACProperties" and passes
            // true. The ThirdPartyHVACProperties type is paired with it next.
            Properties(AddWriterInfoItem(ObjectType.ThirdPartyHVAC, "ins_ThirdPartyHVACProperties", "del_ThirdPartyHVACProperties", "upd_ThirdPartyHVACProperties", "sel_ThirdPartyHVACPropertiesAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "ModelNumber", "Name", "ObjectType", "ParentID",
                "ParentType", "SetpointType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "ZoneConfigurationType");
            // The ThirdPartyHVACProperties type is paired with ThirdPartyHVAC, so both enum values
            // reach the same procedure names.
            AddWriterInfoItem(ObjectType.ThirdPartyHVAC, ObjectType.ThirdPartyHVACProperties);
            // IgnoredWordsDict maps "WORD" in upper case, giving parameter "@WORD".
            Properties(AddWriterInfoItem(ObjectType.IgnoredWordsDict, "ins_IgnoredWordsDict", "del_IgnoredWordsDict", "upd_IgnoredWordsDict", "sel_IgnoredWordsDictAll"),
                "Id", "ObjectType", "ParentID", "ParentType", "WhereUsedId", "WORD");
            // SensorGroup maps ModelInfoID and AssociatedTemplateId with the common fields, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.SensorGroup, "ins_SensorGroup", "del_SensorGroup", "upd_SensorGroup", "sel_SensorGroupAll"),
                "AssociatedTemplateId", "BACNetId", "CustomSortOrder", "DatabaseRevision", "DesignRevision", "Id",
                "ModelInfoID", "Name", "ObjectType", "ParentId", "ParentType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // UserMacroAssociation links MacroAssignedToID under ParentID. None of its names is
            // processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.UserMacroAssociation, "ins_UserMacroAssociation", "del_UserMacroAssociation", "upd_UserMacroAssociation", "sel_UserMacroAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "MacroAssignedToID", "NeedsTransfer", "ObjectType",
                "ParentID", "ParentType", "SortOrder", "WhereUsedId");
            // FixtureGroup carries only common identity and ordering fields.
            Properties(AddWriterInfoItem(ObjectType.FixtureGroup, "ins_FixtureGroup", "del_FixtureGroup", "upd_FixtureGroup", "sel_FixtureGroupAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId", "ParentType",
                "SortOrder", "WhereUsedId");
            // The TLinkSegment type is the one tied to procedures literally named "ins_TLink" and
            // the rest. It passes true. TLinkTerminator is paired with it next. PowerSpplyOutputId
            // is passed as it stands.
            Properties(AddWriterInfoItem(ObjectType.TLinkSegment, "ins_TLink", "del_TLink", "upd_TLink", "sel_TLinkAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId", "ParentType",
                "PowerSpplyOutputId", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // TLinkTerminator is paired with TLinkSegment, not with Link. So it reaches the
            // ins_TLink procedures, while the TLink type itself reaches ins_Link.
            AddWriterInfoItem(ObjectType.TLinkSegment, ObjectType.TLinkTerminator);
            // The TLinkSegmentNode type uses procedures named "TLinkNode". The TLinkNode enum
            // value, paired with LinkNode earlier, goes to the ins_LinkNode procedures instead.
            Properties(AddWriterInfoItem(ObjectType.TLinkSegmentNode, "ins_TLinkNode", "del_TLinkNode", "upd_TLinkNode", "sel_TLinkNodeAll"),
                "DatabaseRevision", "DesignRevision", "DeviceId", "DeviceNumber", "DeviceObjectType", "Id", "Name",
                "ObjectType", "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "TLinkNodeType", "WhereUsedId");
            // The VersionHistory type uses procedures named "VersionHistoryManager" and passes
            // true. It maps version and operation fields, none of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.VersionHistory, "ins_VersionHistoryManager", "del_VersionHistoryManager", "upd_VersionHistoryManager", "sel_VersionHistoryManagerAll", true),
                "ConversionTimeStamp", "Id", "NextObjectId", "ObjectType", "OperationsCount", "ProductType",
                "ToDBMajorVersion", "ToDBMinorVersion", "ToDBReleaseVersion", "ToGuiMajorVersion", "ToGuiMinorVersion",
                "ToGuiReleaseVersion", "VersionOperationType");
            // SwitchLegGroup maps AssociatedFixtureGroupId and ObjectActivationState with the
            // common fields.
            Properties(AddWriterInfoItem(ObjectType.SwitchLegGroup, "ins_SwitchLegGroup", "del_SwitchLegGroup", "upd_SwitchLegGroup", "sel_SwitchLegGroupAll"),
                "AssociatedFixtureGroupId", "DatabaseRevision", "DesignRevision", "Id", "Name",
                "ObjectActivationState", "ObjectType", "ParentId", "ParentType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // AssociatedSwitchLeg_Id ends in "_Id", matches neither suffix test, and is written to
            // both as "@AssociatedSwitchLeg_Id".
            Properties(AddWriterInfoItem(ObjectType.SwitchLegGroupSwitchLegAssociation, "ins_SwitchLegGroupSwitchLegAssociation", "del_SwitchLegGroupSwitchLegAssociation", "upd_SwitchLegGroupSwitchLegAssociation", "sel_SwitchLegGroupSwitchLegAssociationAll"),
                "AssociatedSwitchLeg_Id", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentID",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // HvacZoneAreaAssociation maps ZoneId with the common fields, all shared.
            Properties(AddWriterInfoItem(ObjectType.HvacZoneAreaAssociation, "ins_HvacZoneAreaAssociation", "del_HvacZoneAreaAssociation", "upd_HvacZoneAreaAssociation", "sel_HvacZoneAreaAssociationAll"),
                "Id", "ObjectType", "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "ZoneId");
            // The GraphicalItem type uses procedures named "GraphicalDomainObject" and passes
            // true. GraphicalArea is paired with it next.
            Properties(AddWriterInfoItem(ObjectType.GraphicalItem, "ins_GraphicalDomainObject", "del_GraphicalDomainObject", "upd_GraphicalDomainObject", "sel_GraphicalDomainObjectAll", true),
                "AssociatedDomainObjectId", "AssociatedDomainObjectType", "DrawingData", "DrawingDataType",
                "FloorHeight", "GraphicalItemType", "Id", "IsDefault", "Name", "ObjectType", "ParentId", "SortOrder",
                "WhereUsedId");
            // GraphicalArea is paired with GraphicalItem and gets no property list of its own.
            AddWriterInfoItem(ObjectType.GraphicalItem, ObjectType.GraphicalArea);
            // FloorPlanImage maps page and scale fields, such as PixelPerInch and ScaleUnitType,
            // all written to both targets.
            Properties(AddWriterInfoItem(ObjectType.FloorPlanImage, "ins_FloorPlanImage", "del_FloorPlanImage", "upd_FloorPlanImage", "sel_FloorPlanImageAll"),
                "BasedOnDocumentDate", "BasedOnDocumentName", "FloorPlanId", "Id", "ImagePath", "ObjectType",
                "PageNumber", "PixelPerInch", "Revision", "ScaleCanvasValue", "ScalePhysicalValue", "ScaleUnitType",
                "WhereUsedId");
            // The DeviceTemplate type uses procedures named "DeviceTemplateReadOnly". Its names
            // overlap Dimmer's model fields, and none is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.DeviceTemplate, "ins_DeviceTemplateReadOnly", "del_DeviceTemplateReadOnly", "upd_DeviceTemplateReadOnly", "sel_DeviceTemplateReadOnlyAll"),
                "ColorInfoId", "CustomControlData", "Description", "HardwareModelSolutionId", "Id", "IsUserDefined",
                "ModelInfoId", "ModelNumber", "Name", "ObjectType", "ParentId", "ParentType",
                "PowerPanelModelSolutionId", "PowerSupplyModelInfoId", "RequiresBackBox", "RequiresPicoPedestal",
                "RequiresReplacementKey", "RequiresThirdPartySwitch", "RequiresTranslucentLid", "ShadeGroupCount",
                "ShowWarning", "SortOrder", "UseLensMaskingKit", "UseRecessedMountingBracket", "WhereUsedId");
            // DateList sends Dates_Processor to the processor only. Dates, DateListType and
            // Recurring are shared.
            Properties(AddWriterInfoItem(ObjectType.DateList, "ins_DateList", "del_DateList", "upd_DateList", "sel_DateListAll"),
                "DatabaseRevision", "DateListType", "Dates", "Dates_Processor", "DesignRevision", "Id", "Name",
                "NeedsTransfer", "ObjectType", "ParentId", "ParentType", "Recurring", "SortOrder", "WhereUsedId");
            // The EventScheduleByDay type uses the "TimeClockEventScheduleByDay" procedures.
            // StartDate_Processor and EndDate_Processor go to the processor only, and the plain
            // dates and WeekDays to both.
            Properties(AddWriterInfoItem(ObjectType.EventScheduleByDay, "ins_TimeClockEventScheduleByDay", "del_TimeClockEventScheduleByDay", "upd_TimeClockEventScheduleByDay", "sel_TimeClockEventScheduleByDayAll"),
                "DatabaseRevision", "DesignRevision", "EndDate", "EndDate_Processor", "Id", "Name", "NeedsTransfer",
                "ObjectType", "ParentId", "ParentType", "SortOrder", "StartDate", "StartDate_Processor", "WeekDays",
                "WhereUsedId");
            // The EventScheduleByDate type uses the "TimeClockEventScheduleByDate" procedures. It
            // maps DoesOverrideWeeklyEvents with no processor suffix.
            Properties(AddWriterInfoItem(ObjectType.EventScheduleByDate, "ins_TimeClockEventScheduleByDate", "del_TimeClockEventScheduleByDate", "upd_TimeClockEventScheduleByDate", "sel_TimeClockEventScheduleByDateAll"),
                "DatabaseRevision", "DesignRevision", "DoesOverrideWeeklyEvents", "Id", "Name", "NeedsTransfer",
                "ObjectType", "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // GraphicalLinkColorAssociation maps LinkColorInfoID with the common fields, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.GraphicalLinkColorAssociation, "ins_GraphicalLinkColorAssociation", "del_GraphicalLinkColorAssociation", "upd_GraphicalLinkColorAssociation", "sel_GraphicalLinkColorAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "LinkColorInfoID", "Name", "ObjectType", "ParentID",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // SensorModeManager passes true and maps time-window and transition fields. None of
            // them is processor-only.
            Properties(AddWriterInfoItem(ObjectType.SensorModeManager, "ins_SensorModeManager", "del_SensorModeManager", "upd_SensorModeManager", "sel_SensorModeManagerAll", true),
                "AssociatedVariable", "DefaultModeId", "EndTimeOfDay", "EndTimeOffset", "FilteringAlgorithm",
                "HigherStateTransitionTime", "Id", "IntegrationID", "LowerStateTransitionTime", "MasterProcessorId",
                "ObjectType", "ParentId", "ParentType", "ProgrammingModelId", "SensorEnableTimeMode",
                "SensorLoggingOptionsBitmap", "SortOrder", "StartTimeOfDay", "StartTimeOffset", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // SensorMode sends HighEnd_Processor and LowEnd_Processor to the processor only.
            // HighEnd, LowEnd and ModeNumber are shared.
            Properties(AddWriterInfoItem(ObjectType.SensorMode, "ins_SensorMode", "del_SensorMode", "upd_SensorMode", "sel_SensorModeAll"),
                "AssociatedVariableState", "HighEnd", "HighEnd_Processor", "Id", "IsSystemMode", "LowEnd",
                "LowEnd_Processor", "ModeNumber", "Name", "ObjectType", "ParentId", "ParentType", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // CloudContainer maps seven common names, all written to both targets.
            Properties(AddWriterInfoItem(ObjectType.CloudContainer, "ins_CloudContainer", "del_CloudContainer", "upd_CloudContainer", "sel_CloudContainerAll"),
                "Id", "Name", "ObjectType", "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // LineAnnotationTemplate maps line colour, pattern and width with its display states,
            // none of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.LineAnnotationTemplate, "ins_LineAnnotationTemplate", "del_LineAnnotationTemplate", "upd_LineAnnotationTemplate", "sel_LineAnnotationTemplateAll"),
                "AnnotationType", "DisplayState", "Id", "LineColor", "LinePattern", "LineWidth", "Name", "ObjectType",
                "ParentProjectId", "ReportDisplayState", "SortOrder", "WhereUsedId");
            // NoteAnnotationTemplate maps FontColor and FontSize with display states, all shared.
            Properties(AddWriterInfoItem(ObjectType.NoteAnnotationTemplate, "ins_NoteAnnotationTemplate", "del_NoteAnnotationTemplate", "upd_NoteAnnotationTemplate", "sel_NoteAnnotationTemplateAll"),
                "DisplayState", "FontColor", "FontSize", "Id", "Name", "ObjectType", "ParentProjectId",
                "ReportDisplayState", "SortOrder", "WhereUsedId");
            // PerimeterAnnotationTemplate adds FillColor and IsDefault to the line fields, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.PerimeterAnnotationTemplate, "ins_PerimeterAnnotationTemplate", "del_PerimeterAnnotationTemplate", "upd_PerimeterAnnotationTemplate", "sel_PerimeterAnnotationTemplateAll"),
                "DisplayState", "FillColor", "Id", "IsDefault", "LineColor", "LinePattern", "LineWidth", "Name",
                "ObjectType", "ParentProjectId", "ReportDisplayState", "SortOrder", "WhereUsedId");
            // CloudAnnotationTemplate maps Style and Description with line fields. None of them is
            // processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.CloudAnnotationTemplate, "ins_CloudAnnotationTemplate", "del_CloudAnnotationTemplate", "upd_CloudAnnotationTemplate", "sel_CloudAnnotationTemplateAll"),
                "Description", "DisplayState", "Id", "LineColor", "LineWidth", "Name", "ObjectType", "ParentProjectId",
                "ReportDisplayState", "SortOrder", "Style", "WhereUsedId");
            // GraphicalLine passes true. The Line type is paired with it next.
            Properties(AddWriterInfoItem(ObjectType.GraphicalLine, "ins_GraphicalLine", "del_GraphicalLine", "upd_GraphicalLine", "sel_GraphicalLineAll", true),
                "AssociatedTemplateId", "DrawingDataType", "Id", "LinePointData", "Name", "ObjectType", "ParentID",
                "SortOrder", "WhereUsedId");
            // The Line type is paired with GraphicalLine and has no property list of its own.
            AddWriterInfoItem(ObjectType.GraphicalLine, ObjectType.Line);
            // GraphicalNote maps Text and GraphicalNoteType, written to both targets.
            Properties(AddWriterInfoItem(ObjectType.GraphicalNote, "ins_GraphicalNote", "del_GraphicalNote", "upd_GraphicalNote", "sel_GraphicalNoteAll"),
                "AssociatedTemplateId", "DrawingData", "DrawingDataType", "GraphicalNoteType", "Id", "Name",
                "ObjectType", "ParentGraphicalItemType", "ParentID", "SortOrder", "Text", "WhereUsedId");
            // GraphicalPerimeter maps PerimeterPointData under ParentID, all shared.
            Properties(AddWriterInfoItem(ObjectType.GraphicalPerimeter, "ins_GraphicalPerimeter", "del_GraphicalPerimeter", "upd_GraphicalPerimeter", "sel_GraphicalPerimeterAll"),
                "AssociatedTemplateId", "DrawingDataType", "Id", "Name", "ObjectType", "ParentID",
                "PerimeterPointData", "SortOrder", "WhereUsedId");
            // GraphicalCloud passes true, yet no pairing names it as a first type.
            Properties(AddWriterInfoItem(ObjectType.GraphicalCloud, "ins_GraphicalCloud", "del_GraphicalCloud", "upd_GraphicalCloud", "sel_GraphicalCloudAll", true),
                "AssociatedTemplateId", "CloudPointData", "DrawingDataType", "Id", "Name", "ObjectType", "ParentID",
                "SortOrder", "WhereUsedId");
            // AreaTemplate maps its template options, such as RoomType and LightsType. None of
            // them is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.AreaTemplate, "ins_AreaTemplate", "del_AreaTemplate", "upd_AreaTemplate", "sel_AreaTemplateAll"),
                "AdditionalFunctions", "AutoControlShadeTemplateType", "AutoControlTemperatureTemplateType",
                "AutoGeneratedFrom", "AutoOffTemplateType", "AutoOnTemplateType", "DatabaseRevision", "DesignRevision",
                "Id", "IsDraperyShadesEnabled", "IsEquipmentRoom", "IsManualShadesEnabled", "IsTemperatureEnabled",
                "LightsType", "Name", "Notes", "ObjectType", "ParentId", "ParentType", "QuantumFunctions", "RoomType",
                "ShadesType", "SortOrder", "SpaceTypeId", "TemplateColorInfoID", "TemplateID",
                "TemplateInstanceNumber", "TemplateLabel", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // SpaceTypeAreaAssociation maps AreaAssignedToID and NeedsTransfer with the common
            // fields.
            Properties(AddWriterInfoItem(ObjectType.SpaceTypeAreaAssociation, "ins_SpaceTypeAreaAssociation", "del_SpaceTypeAreaAssociation", "upd_SpaceTypeAreaAssociation", "sel_SpaceTypeAreaAssociationAll"),
                "AreaAssignedToID", "DatabaseRevision", "DesignRevision", "Id", "NeedsTransfer", "ObjectType",
                "ParentID", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // AreaGroupAreaAssociation maps AssociatedAreaId, all shared.
            Properties(AddWriterInfoItem(ObjectType.AreaGroupAreaAssociation, "ins_AreaGroupAreaAssociation", "del_AreaGroupAreaAssociation", "upd_AreaGroupAreaAssociation", "sel_AreaGroupAreaAssociationAll"),
                "AssociatedAreaId", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId",
                "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // SensorLinkAssociation maps AssociatedSensorID and SensorAddress. It has no
            // ObjectType entry.
            Properties(AddWriterInfoItem(ObjectType.SensorLinkAssociation, "ins_SensorLinkAssociation", "del_SensorLinkAssociation", "upd_SensorLinkAssociation", "sel_SensorLinkAssociationAll"),
                "AssociatedSensorID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentId", "SensorAddress",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // SensorSensorConnectionAssociation maps SensorConnectionID and SensorSortOrder, none
            // of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.SensorSensorConnectionAssociation, "ins_SensorSensorConnectionAssociation", "del_SensorSensorConnectionAssociation", "upd_SensorSensorConnectionAssociation", "sel_SensorSensorConnectionAssociationAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentID", "ParentType",
                "SensorConnectionID", "SensorSortOrder", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // TimeClockEventTemplate maps CommandType, DaysOfWeek, Level, Offset and TimeOfDay
            // under ParentAreaTemplateId.
            Properties(AddWriterInfoItem(ObjectType.TimeClockEventTemplate, "ins_TimeClockEventTemplate", "del_TimeClockEventTemplate", "upd_TimeClockEventTemplate", "sel_TimeClockEventTemplateAll"),
                "CommandType", "DatabaseRevision", "DaysOfWeek", "DesignRevision", "Id", "Level", "Name", "ObjectType",
                "Offset", "ParentAreaTemplateId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "TimeOfDay", "WhereUsedId");
            // UserTimeClockAssociation maps only four names: Id, TimeClockId, UserId and
            // WhereUsedId.
            Properties(AddWriterInfoItem(ObjectType.UserTimeClockAssociation, "ins_UserTimeClockAssociation", "del_UserTimeClockAssociation", "upd_UserTimeClockAssociation", "sel_UserTimeClockAssociationAll"),
                "Id", "TimeClockId", "UserId", "WhereUsedId");
            // Door maps its integration and sensor-connection references, all written to both
            // targets.
            Properties(AddWriterInfoItem(ObjectType.Door, "ins_Door", "del_Door", "upd_Door", "sel_DoorAll"),
                "AssociatedCCISensorConnectionID", "DoorType", "Id", "IntegrationId", "Name", "ObjectType", "ParentID",
                "ParentType", "ProgrammingModelID", "RefIntegrationDevice", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueIdForIntegrationDevice",
                "WhereUsedId", "Xid");
            // RFI passes true and maps request fields such as Summary and Response. Nothing is
            // paired with it.
            Properties(AddWriterInfoItem(ObjectType.RFI, "ins_RFI", "del_RFI", "upd_RFI", "sel_RFIAll", true),
                "DatabaseRevision", "Description", "DesignRevision", "Details", "FirstName", "Id", "LastName", "Name",
                "ParentID", "Response", "RFIStatus", "RFIType", "SortOrder", "Summary", "WhereUsedId");
            // ContextRFIAssociation maps seven names, ContextID among them.
            Properties(AddWriterInfoItem(ObjectType.ContextRFIAssociation, "ins_ContextRFIAssociation", "del_ContextRFIAssociation", "upd_ContextRFIAssociation", "sel_ContextRFIAssociationAll"),
                "ContextID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentID", "WhereUsedId");
            // RemoteAreaDomainObjectAssociation maps AssociatedAreaID with ParentObjectType, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.RemoteAreaDomainObjectAssociation, "ins_RemoteAreaDomainObjectAssociation", "del_RemoteAreaDomainObjectAssociation", "upd_RemoteAreaDomainObjectAssociation", "sel_RemoteAreaDomainObjectAssociationAll"),
                "AssociatedAreaID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentID", "ParentObjectType",
                "WhereUsedId");
            // SystemUser maps ProcSalt1. It ends in "Salt1", matches neither suffix test, and is
            // written to both targets with the passphrase fields.
            Properties(AddWriterInfoItem(ObjectType.SystemUser, "ins_SystemUser", "del_SystemUser", "upd_SystemUser", "sel_SystemUserAll"),
                "Id", "IsUserDisabled", "LoginId", "ObjectType", "ParentID", "ParentType", "Passphrase",
                "PassphraseSalt", "PassphraseSecurityAlg", "ProcSalt1", "Role", "SortOrder");
            // DeviceEmitterProperties maps colour and trim values, such as CIE1931X and Vibrancy,
            // none of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.DeviceEmitterProperties, "ins_DeviceEmitterProperties", "del_DeviceEmitterProperties", "upd_DeviceEmitterProperties", "sel_DeviceEmitterPropertiesAll"),
                "CIE1931X", "CIE1931Y", "ColorTemperature", "HighEndBrightnessTrim", "Id", "IntensityLevel",
                "IsAutoVibrancyOn", "LowEndBrightnessTrim", "MinimumBrightness", "Name", "ParentID", "ParentType",
                "PowerOnStateType", "Vibrancy", "WarmDimCurveID", "Xid");
            // PoEPort maps its port number and connected object. All of its names are shared.
            Properties(AddWriterInfoItem(ObjectType.PoEPort, "ins_PoEPort", "del_PoEPort", "upd_PoEPort", "sel_PoEPortAll"),
                "AssignedPoEPortConnectableID", "Id", "IsConnectedToBuildingNetwork", "Name", "ParentPoESwitchID",
                "PoEPortConnectableObjectType", "PortNumber", "WhereUsedId");
            // PoESwitch maps six names under ParentEnclosureID.
            Properties(AddWriterInfoItem(ObjectType.PoESwitch, "ins_PoESwitch", "del_PoESwitch", "upd_PoESwitch", "sel_PoESwitchAll"),
                "Id", "Name", "ParentEnclosureID", "PoESwitchInfoID", "SortOrder", "WhereUsedId");
            // SmartLampBase passes true. SmartLampController and LinearSmartLamp are paired with
            // it next, while SmartLamp itself was paired with Fixture.
            Properties(AddWriterInfoItem(ObjectType.SmartLampBase, "ins_SmartLampBase", "del_SmartLampBase", "upd_SmartLampBase", "sel_SmartLampBaseAll", true),
                "AssignedFixtureID", "Guid", "HardwareRevision", "Id", "Name", "ObjectType", "ParentId",
                "SerialNumber", "SerialNumberState", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // SmartLampController and LinearSmartLamp are paired with SmartLampBase in this call
            // and the next.
            AddWriterInfoItem(ObjectType.SmartLampBase, ObjectType.SmartLampController);
            AddWriterInfoItem(ObjectType.SmartLampBase, ObjectType.LinearSmartLamp);
            // CompositeEmitter maps CompositeEmitterControllerId and OutputNumberOnLink, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.CompositeEmitter, "ins_CompositeEmitter", "del_CompositeEmitter", "upd_CompositeEmitter", "sel_CompositeEmitterAll"),
                "AssociatedZoneId", "CompositeEmitterControllerId", "Id", "IntegrationId", "Name",
                "OutputNumberOnLink", "ParentId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // CompositeEmitterController maps AggregateEmitterState with the common fields.
            Properties(AddWriterInfoItem(ObjectType.CompositeEmitterController, "ins_CompositeEmitterController", "del_CompositeEmitterController", "upd_CompositeEmitterController", "sel_CompositeEmitterControllerAll"),
                "AggregateEmitterState", "Id", "Name", "ParentId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // Emitter sends AbsoluteMinimumLevel_PROCESSOR to the processor only.
            // AbsoluteMinimumLevel and the other level fields are written to both targets.
            Properties(AddWriterInfoItem(ObjectType.Emitter, "ins_Emitter", "del_Emitter", "upd_Emitter", "sel_EmitterAll"),
                "AbsoluteMinimumLevel", "AbsoluteMinimumLevel_PROCESSOR", "AssociatedZoneId", "ControllerID",
                "ControllerType", "DaylightingDesignType", "EmergencyModeType", "EmergencyPowerOnStateID",
                "EmitterChannelConfigID", "EmitterChannelConfigType", "GainGroupId", "HighEnd", "Id", "IntegrationId",
                "IsNightLight", "LampLifeExpectancy", "LampPreWarningTime", "LowEnd", "Name", "ObjectActivationState",
                "OutputNumberOnLink", "ParentId", "ParentType", "PhysicalHighEnd", "PhysicalLowEnd", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // EmitterController maps DaliEmergencyTestGroupId with the common fields.
            Properties(AddWriterInfoItem(ObjectType.EmitterController, "ins_EmitterController", "del_EmitterController", "upd_EmitterController", "sel_EmitterControllerAll"),
                "DaliEmergencyTestGroupId", "Id", "Name", "ParentId", "ParentType", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // ColorSwatchTemplate maps CCTColor and the CIE coordinates. None of its names is
            // processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.ColorSwatchTemplate, "ins_ColorSwatchTemplate", "del_ColorSwatchTemplate", "upd_ColorSwatchTemplate", "sel_ColorSwatchTemplateAll"),
                "CCTColor", "CIE1931X", "CIE1931Y", "Id", "IsAutoVibrancyOn", "Name", "ParentId", "SortOrder",
                "Vibrancy");
            // NaturalShow maps show settings and SelectedNaturalShowTemplateID, all shared.
            Properties(AddWriterInfoItem(ObjectType.NaturalShow, "ins_NaturalShow", "del_NaturalShow", "upd_NaturalShow", "sel_NaturalShowAll"),
                "DoesAffectIntensity", "Id", "IsAdvancedShow", "Name", "ParentId", "SelectedNaturalShowTemplateID",
                "SortOrder", "WhereUsedId");
            // NaturalShowStep maps scale and time fields for a step. It has no SortOrder entry.
            Properties(AddWriterInfoItem(ObjectType.NaturalShowStep, "ins_NaturalShowStep", "del_NaturalShowStep", "upd_NaturalShowStep", "sel_NaturalShowStepAll"),
                "CCTScale", "Id", "IntensityScale", "Name", "ParentId", "StepNumber", "StepTimeScale", "TimeOffset",
                "TimeSettings", "WhereUsedId");
            // NaturalShowCurveGuide maps min and max CCT and intensity, all written to both
            // targets.
            Properties(AddWriterInfoItem(ObjectType.NaturalShowCurveGuide, "ins_NaturalShowCurveGuide", "del_NaturalShowCurveGuide", "upd_NaturalShowCurveGuide", "sel_NaturalShowCurveGuideAll"),
                "AssignableObjectID", "AssignableObjectType", "AutoVibrancy", "Id", "MaxCCT", "MaxIntensity", "MinCCT",
                "MinIntensity", "Name", "ParentId", "SortOrder", "Vibrancy", "WhereUsedId");
            // NaturalShowStepAssignment has no Id entry. It maps NaturalShowStepAssignmentId
            // instead.
            Properties(AddWriterInfoItem(ObjectType.NaturalShowStepAssignment, "ins_NaturalShowStepAssignment", "del_NaturalShowStepAssignment", "upd_NaturalShowStepAssignment", "sel_NaturalShowStepAssignmentAll"),
                "AssignableObjectID", "AssignableObjectType", "Name", "NaturalShowAssignmentCommandType",
                "NaturalShowStepAssignmentCommandParameter", "NaturalShowStepAssignmentId", "ParentID", "WhereUsedId");
            // PowerOnState maps CCT, intensity and CIE values, none of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.PowerOnState, "ins_PowerOnState", "del_PowerOnState", "upd_PowerOnState", "sel_PowerOnStateAll"),
                "CCT", "CIE1931X", "CIE1931Y", "Id", "Intensity", "IsAutoVibrancy", "Name", "ParentID", "SortOrder",
                "Vibrancy", "WarmDimCurveID", "WhereUsedId", "Xid");
            // DeviceFirmwareUpdateSchedule maps the auto-upgrade flag and time offset, all shared.
            Properties(AddWriterInfoItem(ObjectType.DeviceFirmwareUpdateSchedule, "ins_DeviceFirmwareUpdateSchedule", "del_DeviceFirmwareUpdateSchedule", "upd_DeviceFirmwareUpdateSchedule", "sel_DeviceFirmwareUpdateScheduleAll"),
                "CCXDeviceAutoFirmwareUpgradeTimeOffset", "Id", "IsCCXDeviceAutoFirmwareUpgradeEnabled", "Name",
                "ParentID", "SortOrder", "WhereUsedId");
            // The WarmDimCurve type uses procedures named "DimCurve". It has no Id or Name entry,
            // only DimCurveObjectID and WarmDimCurveId.
            Properties(AddWriterInfoItem(ObjectType.WarmDimCurve, "ins_DimCurve", "del_DimCurve", "upd_DimCurve", "sel_DimCurveAll"),
                "DimCurveObjectID", "ParentID", "SortOrder", "WarmDimCurveId", "WhereUsedId", "Xid");
            // SensorSettings maps Sensitivity, SensorModeType and TimeoutInTensOfSeconds.
            Properties(AddWriterInfoItem(ObjectType.SensorSettings, "ins_SensorSettings", "del_SensorSettings", "upd_SensorSettings", "sel_SensorSettingsAll"),
                "Id", "ParentID", "ParentType", "Sensitivity", "SensorModeType", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeoutInTensOfSeconds",
                "WhereUsedId");
            // DaliEmergencyTestSchedule maps ExecutionTime and TestType under ParentId.
            Properties(AddWriterInfoItem(ObjectType.DaliEmergencyTestSchedule, "ins_DaliEmergencyTestSchedule", "del_DaliEmergencyTestSchedule", "upd_DaliEmergencyTestSchedule", "sel_DaliEmergencyTestScheduleAll"),
                "ExecutionTime", "Id", "Name", "ParentId", "TestType", "WhereUsedId");
            // RentableSpace maps seven common names, all shared.
            Properties(AddWriterInfoItem(ObjectType.RentableSpace, "ins_RentableSpace", "del_RentableSpace", "upd_RentableSpace", "sel_RentableSpaceAll"),
                "Id", "Name", "ParentID", "ParentType", "SortOrder", "WhereUsedId", "Xid");
            // PresenceDetectionGroup maps its timeouts in seconds. None of them is
            // processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.PresenceDetectionGroup, "ins_PresenceDetectionGroup", "del_PresenceDetectionGroup", "upd_PresenceDetectionGroup", "sel_PresenceDetectionGroupAll"),
                "DelayedVacancyTimeoutInSeconds", "FailsafeTimeoutSeconds", "GracePeriodTimeoutInSeconds", "Id",
                "InitialVacancyTimeoutInSeconds", "Name", "ParentID", "ParentType", "SortOrder", "WhereUsedId", "Xid");
            // PDGroupPDIndicatorAssociation passes true. Nothing in this method is paired with it.
            Properties(AddWriterInfoItem(ObjectType.PDGroupPDIndicatorAssociation, "ins_PDGroupPDIndicatorAssociation", "del_PDGroupPDIndicatorAssociation", "upd_PDGroupPDIndicatorAssociation", "sel_PDGroupPDIndicatorAssociationAll", true),
                "AssociatedObjectId", "AssociatedObjectType", "Id", "Name", "ParentID", "ParentType", "SortOrder",
                "WhereUsedId", "Xid");
            // The NLOShow type uses procedures named "NaturalLightOptimizerShow" and passes true.
            // The NaturalLightOptimizerShow type is paired with it next.
            Properties(AddWriterInfoItem(ObjectType.NLOShow, "ins_NaturalLightOptimizerShow", "del_NaturalLightOptimizerShow", "upd_NaturalLightOptimizerShow", "sel_NaturalLightOptimizerShowAll", true),
                "DirectSunEndAdjustment", "DirectSunStartAdjustment", "FadefighterLiftLevel", "FadefighterTiltLevel",
                "Id", "Name", "NLOShowSupportsTilt", "ParentDomainID", "PrivacyLiftLevel", "PrivacyTiltLevel",
                "SortOrder", "ViewLiftLevel", "ViewTiltLevel", "WhereUsedId");
            // The NaturalLightOptimizerShow type is paired with NLOShow, so both enum values reach
            // the same procedures.
            AddWriterInfoItem(ObjectType.NLOShow, ObjectType.NaturalLightOptimizerShow);
            // RentableSpaceProgrammingCriteria maps date and time-of-day windows. It has no
            // WhereUsedId entry.
            Properties(AddWriterInfoItem(ObjectType.RentableSpaceProgrammingCriteria, "ins_RentableSpaceProgrammingCriteria", "del_RentableSpaceProgrammingCriteria", "upd_RentableSpaceProgrammingCriteria", "sel_RentableSpaceProgrammingCriteriaAll"),
                "EndDayOfMonth", "EndMonthOfYear", "GuestPresenceDetectionProgrammingType", "Id",
                "IsAutomationEnabled", "Name", "ParentID", "ParentType", "ProgrammingModelID", "SortOrder",
                "StartDayOfMonth", "StartMonthOfYear", "TimeOfDayEndOffset", "TimeOfDayEndTime",
                "TimeOfDayStartOffset", "TimeOfDayStartTime", "Xid");
            // RentableSpaceAreaAssociation maps AssociatedAreaId with the common fields.
            Properties(AddWriterInfoItem(ObjectType.RentableSpaceAreaAssociation, "ins_RentableSpaceAreaAssociation", "del_RentableSpaceAreaAssociation", "upd_RentableSpaceAreaAssociation", "sel_RentableSpaceAreaAssociationAll"),
                "AssociatedAreaId", "Id", "Name", "ParentID", "ParentType", "SortOrder", "WhereUsedId", "Xid");
            // CloudCoverageManager maps five names, DefaultState and IsEnabled among them.
            Properties(AddWriterInfoItem(ObjectType.CloudCoverageManager, "ins_CloudCoverageManager", "del_CloudCoverageManager", "upd_CloudCoverageManager", "sel_CloudCoverageManagerAll"),
                "DefaultState", "Id", "IsEnabled", "ParentID", "ParentType");
            // CloudCoverageBucket maps MinCloudCoverage and MaxCloudCoverage, all shared.
            Properties(AddWriterInfoItem(ObjectType.CloudCoverageBucket, "ins_CloudCoverageBucket", "del_CloudCoverageBucket", "upd_CloudCoverageBucket", "sel_CloudCoverageBucketAll"),
                "Id", "MaxCloudCoverage", "MinCloudCoverage", "Name", "ParentID", "ParentType", "SortOrder");
            // The FanConfiguration type uses procedures named "FanSpeedConfiguration". Its id is
            // spelled "XId", so the parameter is "@XId", not the "@Xid" used by other entries.
            Properties(AddWriterInfoItem(ObjectType.FanConfiguration, "ins_FanSpeedConfiguration", "del_FanSpeedConfiguration", "upd_FanSpeedConfiguration", "sel_FanSpeedConfigurationAll"),
                "HighSpeed", "Id", "LowSpeed", "MediumHighSpeed", "MediumSpeed", "ParentId", "XId");
            // ProductConfigurationInformation maps configuration and status fields, all written to
            // both targets.
            Properties(AddWriterInfoItem(ObjectType.ProductConfigurationInformation, "ins_ProductConfigurationInformation", "del_ProductConfigurationInformation", "upd_ProductConfigurationInformation", "sel_ProductConfigurationInformationAll"),
                "ConfigurationId", "Environment", "Id", "LastUpdated", "ParentObjectId", "ParentObjectType", "Status");
            // CuratedContentTemplate maps AreaId and ContentTemplateId.
            Properties(AddWriterInfoItem(ObjectType.CuratedContentTemplate, "ins_CuratedContentTemplate", "del_CuratedContentTemplate", "upd_CuratedContentTemplate", "sel_CuratedContentTemplateAll"),
                "AreaId", "ContentTemplateId", "Id", "Name", "ParentId");
            // ContentTemplate maps only four names.
            Properties(AddWriterInfoItem(ObjectType.ContentTemplate, "ins_ContentTemplate", "del_ContentTemplate", "upd_ContentTemplate", "sel_ContentTemplateAll"),
                "ContentTemplateId", "Id", "Name", "ParentId");
            // ContentTemplateLayer maps CCT, Intensity, WarmDim and the X and Y values, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.ContentTemplateLayer, "ins_ContentTemplateLayer", "del_ContentTemplateLayer", "upd_ContentTemplateLayer", "sel_ContentTemplateLayerAll"),
                "CCT", "Id", "Intensity", "LightingLayer", "Name", "NaturalShow", "ParentId", "WarmDim", "X", "Y");
            // AdvancedConditionalProgrammingModel sends only LightingControlType_Processor to the
            // processor. ReferencePresetIDForLedToProcessor ends in "ToProcessor" and is written
            // to both targets.
            Properties(AddWriterInfoItem(ObjectType.AdvancedConditionalProgrammingModel, "ins_AdvancedConditionalProgrammingModel", "del_AdvancedConditionalProgrammingModel", "upd_AdvancedConditionalProgrammingModel", "sel_AdvancedConditionalProgrammingModelAll"),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "HeldButtonAction", "HoldPresetId", "HoldTime", "Id", "LedLogic",
                "LightingControlType", "LightingControlType_Processor", "MasterProcessorId", "Name", "NeedsTransfer",
                "Notes", "ObjectType", "OffPresetID", "OnPresetID", "ParentId", "ParentType", "PresetId",
                "PressPresetId", "ReferencePresetIDForLed", "ReferencePresetIDForLedToProcessor", "ReleasePresetId",
                "SortOrder", "StopQedShadesIfMoving", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "ThreeWayToggle", "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // AdvancedToggleProgrammingModel sends DoubleTapPresetIdForProcessor,
            // HoldPresetIdForProcessor, OffPresetIDForProcessor, OnPresetIDForProcessor and
            // LightingControlType_Processor to the processor only.
            // ReferencePresetIDForLedToProcessor is shared.
            Properties(AddWriterInfoItem(ObjectType.AdvancedToggleProgrammingModel, "ins_AdvancedToggleProgrammingModel", "del_AdvancedToggleProgrammingModel", "upd_AdvancedToggleProgrammingModel", "sel_AdvancedToggleProgrammingModelAll"),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "DoubleTapPresetIdForProcessor", "HeldButtonAction", "HoldPresetId",
                "HoldPresetIdForProcessor", "HoldTime", "Id", "LedLogic", "LightingControlType",
                "LightingControlType_Processor", "MasterProcessorId", "Name", "NeedsTransfer", "Notes", "ObjectType",
                "OffPresetID", "OffPresetIDForProcessor", "OnPresetID", "OnPresetIDForProcessor", "ParentId",
                "ParentType", "PresetId", "PressPresetId", "ReferencePresetIDForLed",
                "ReferencePresetIDForLedToProcessor", "ReleasePresetId", "SortOrder", "StopQedShadesIfMoving",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "ThreeWayToggle",
                "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // AlgorithmPropertyConversion maps CaseSensitivity with the common fields.
            Properties(AddWriterInfoItem(ObjectType.AlgorithmPropertyConversion, "ins_AlgorithmPropertyConversion", "del_AlgorithmPropertyConversion", "upd_AlgorithmPropertyConversion", "sel_AlgorithmPropertyConversionAll"),
                "CaseSensitivity", "Id", "Name", "ObjectType", "ParentID", "ParentType", "SortOrder", "WhereUsedId");
            // AreaPointShape maps AssociatedDomainObjectID, all shared.
            Properties(AddWriterInfoItem(ObjectType.AreaPointShape, "ins_AreaPointShape", "del_AreaPointShape", "upd_AreaPointShape", "sel_AreaPointShapeAll"),
                "AssociatedDomainObjectID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // AreaSceneButtonGroupTemplate sends ObjectTypeForProcessor, ParentIdForProcessor and
            // SortOrderForProcessor to the processor only. AreasToControl and
            // UseAreaSceneNamesForEngraving are shared, the latter because it ends in
            // "ForEngraving".
            Properties(AddWriterInfoItem(ObjectType.AreaSceneButtonGroupTemplate, "ins_AreaSceneButtonGroupTemplate", "del_AreaSceneButtonGroupTemplate", "upd_AreaSceneButtonGroupTemplate", "sel_AreaSceneButtonGroupTemplateAll"),
                "AreasToControl", "ButtonGroupTemplateType", "DatabaseRevision", "Id", "Name",
                "ObjectTypeForProcessor", "ParentButtonGroupID", "ParentIdForProcessor", "ParentObjectType",
                "SortOrder", "SortOrderForProcessor", "TemplateButtonGroupInfoID", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UseAreaSceneNamesForEngraving",
                "UsePartitionAreaOperation", "WhereUsedId");
            // BelridorFixture passes true with the same property list as Fixture. The same
            // _Processor and _PROCESSOR names go to the processor only, including both ShadeType
            // twins.
            Properties(AddWriterInfoItem(ObjectType.BelridorFixture, "ins_BelridorFixture", "del_BelridorFixture", "upd_BelridorFixture", "sel_BelridorFixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // FIXTURE_BEEBOP is paired with BelridorFixture, not with Fixture.
            AddWriterInfoItem(ObjectType.BelridorFixture, ObjectType.FIXTURE_BEEBOP);
            // Condition sends SecondOperand_Processor and ThirdOperand_Processor to the processor
            // only. The plain operands and FirstOperandRefProperty are shared. RangeBasedCondition
            // and Relationship repeat this list later.
            Properties(AddWriterInfoItem(ObjectType.Condition, "ins_Condition", "del_Condition", "upd_Condition", "sel_ConditionAll"),
                "ConditionType", "DatabaseRevision", "DesignRevision", "EvaluationOperator", "FirstOperandObjectID",
                "FirstOperandObjectType", "FirstOperandRefProperty", "Id", "ObjectType", "ParentId", "ParentType",
                "SecondOperand", "SecondOperand_Processor", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "ThirdOperand", "ThirdOperand_Processor", "WhereUsedId");
            // ConditionalAction maps DelayTime, ExecutionType and PresetId. DelayAction and
            // ExecutionAction repeat these names under their own procedures.
            Properties(AddWriterInfoItem(ObjectType.ConditionalAction, "ins_ConditionalAction", "del_ConditionalAction", "upd_ConditionalAction", "sel_ConditionalActionAll"),
                "DatabaseRevision", "DelayTime", "DesignRevision", "ExecutionType", "Id", "Notes", "ObjectType",
                "ParentId", "ParentType", "PresetId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // ConversionStage maps Sequence_Number. It ends in "_Number" and is written to both
            // targets with Argument and Command.
            Properties(AddWriterInfoItem(ObjectType.ConversionStage, "ins_ConversionStage", "del_ConversionStage", "upd_ConversionStage", "sel_ConversionStageAll"),
                "Argument", "Command", "Id", "Name", "ObjectType", "ParentID", "ParentType", "Sequence_Number",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // DelayAction lists the same names as ConditionalAction, all shared.
            Properties(AddWriterInfoItem(ObjectType.DelayAction, "ins_DelayAction", "del_DelayAction", "upd_DelayAction", "sel_DelayActionAll"),
                "DatabaseRevision", "DelayTime", "DesignRevision", "ExecutionType", "Id", "Notes", "ObjectType",
                "ParentId", "ParentType", "PresetId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // DomainEmergencyMode maps night timing and set-level fields, none of them
            // processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.DomainEmergencyMode, "ins_DomainEmergencyMode", "del_DomainEmergencyMode", "upd_DomainEmergencyMode", "sel_DomainEmergencyModeAll"),
                "AssignmentCommandParameter", "DatabaseRevision", "DefaultLevel", "DesignRevision",
                "EmergencySetLevelType", "Id", "ModeType", "Name", "NightBeginsOffset", "NightBeginsTimeOfDay",
                "NightEndsOffset", "NightEndsTimeOfDay", "NightlightOperation", "NightlightSetLevelType", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // DomainNightLightMode lists the same names as DomainEmergencyMode but passes true.
            Properties(AddWriterInfoItem(ObjectType.DomainNightLightMode, "ins_DomainNightLightMode", "del_DomainNightLightMode", "upd_DomainNightLightMode", "sel_DomainNightLightModeAll", true),
                "AssignmentCommandParameter", "DatabaseRevision", "DefaultLevel", "DesignRevision",
                "EmergencySetLevelType", "Id", "ModeType", "Name", "NightBeginsOffset", "NightBeginsTimeOfDay",
                "NightEndsOffset", "NightEndsTimeOfDay", "NightlightOperation", "NightlightSetLevelType", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // DualActionProgrammingModel passes true. DoubleTapPresetIdForProcessor,
            // PressPresetIdForProcessor, ReleasePresetIdForProcessor and
            // LightingControlType_Processor go to the processor only.
            // FirmwareVersionLastAppliedToProcessor and ReferencePresetIDForLedToProcessor end in
            // "ToProcessor" and are shared.
            Properties(AddWriterInfoItem(ObjectType.DualActionProgrammingModel, "ins_DualActionProgrammingModel", "del_DualActionProgrammingModel", "upd_DualActionProgrammingModel", "sel_DualActionProgrammingModelAll", true),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "DoubleTapPresetIdForProcessor",
                "FirmwareVersionLastAppliedToProcessor", "HeldButtonAction", "HoldPresetId", "HoldTime", "Id",
                "LedLogic", "LightingControlType", "LightingControlType_Processor", "MasterProcessorId", "Name",
                "NeedsTransfer", "Notes", "ObjectType", "OffPresetID", "OnPresetID", "ParentId", "ParentType",
                "PresetId", "PressPresetId", "PressPresetIdForProcessor", "ReferencePresetIDForLed",
                "ReferencePresetIDForLedToProcessor", "ReleasePresetId", "ReleasePresetIdForProcessor", "SortOrder",
                "StopQedShadesIfMoving", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "ThreeWayToggle", "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // EcosystemEmbeddedFixture passes true with Fixture's property list, split the same
            // way between processor-only and shared names.
            Properties(AddWriterInfoItem(ObjectType.EcosystemEmbeddedFixture, "ins_EcosystemEmbeddedFixture", "del_EcosystemEmbeddedFixture", "upd_EcosystemEmbeddedFixture", "sel_EcosystemEmbeddedFixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // FIXTURE_EMBEDDED is paired with EcosystemEmbeddedFixture.
            AddWriterInfoItem(ObjectType.EcosystemEmbeddedFixture, ObjectType.FIXTURE_EMBEDDED);
            // ExecutionAction lists the same names as ConditionalAction and DelayAction, all
            // written to both targets.
            Properties(AddWriterInfoItem(ObjectType.ExecutionAction, "ins_ExecutionAction", "del_ExecutionAction", "upd_ExecutionAction", "sel_ExecutionActionAll"),
                "DatabaseRevision", "DelayTime", "DesignRevision", "ExecutionType", "Id", "Notes", "ObjectType",
                "ParentId", "ParentType", "PresetId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // FloorPlanProject maps layer visibility, lock and image placement fields. None of its
            // names is processor-suffixed.
            Properties(AddWriterInfoItem(ObjectType.FloorPlanProject, "ins_FloorPlanProject", "del_FloorPlanProject", "upd_FloorPlanProject", "sel_FloorPlanProjectAll"),
                "AreaColor", "AssociatedAreaColor", "AssociatedFixtureColor", "AssociationId", "FixtureColor", "Id",
                "ImageHeight", "ImageLeft", "ImageTop", "ImageWidth", "IsBackgroundConfigurationMode",
                "IsImageAssociated", "IsLibraryLoaded", "IsLockedAreaLayer", "IsLockedFixtureLayer",
                "IsOpaqueAreaLayer", "IsOpaqueFixtureLayer", "IsVisibleAreaLayer", "IsVisibleFixtureLayer",
                "MeasurementLength", "MeasurementUnits", "Name", "NextId", "NodePageType", "PageHeight", "PageWidth",
                "ProjectArchitect", "ProjectFixtures", "SavePath", "ShapeId", "WhereUsedId");
            // GPDGroup maps four action programming-model ids and their timeouts, all shared.
            Properties(AddWriterInfoItem(ObjectType.GPDGroup, "ins_GPDGroup", "del_GPDGroup", "upd_GPDGroup", "sel_GPDGroupAll"),
                "DelayedVacantActionProgrammingModelID", "DelayedVacantTimeoutInMinutes",
                "EntryActionProgrammingModelID", "FailsafeActionProgrammingModelID", "GracePeriodTimeoutInSeconds",
                "Id", "InitialTimeoutInMinutes", "InitialVacantActionProgrammingModelID", "IntegrationId", "Name",
                "ObjectType", "ParentID", "ParentType", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // The Preference type uses procedures named "GlobalPreference". IdForProcessor goes to
            // the processor only; Id and PreferenceId go to both.
            Properties(AddWriterInfoItem(ObjectType.Preference, "ins_GlobalPreference", "del_GlobalPreference", "upd_GlobalPreference", "sel_GlobalPreferenceAll"),
                "Group", "Id", "IdForProcessor", "Name", "ObjectType", "PreferenceId", "PreferenceValue");
            // The FloorPlan type uses procedures named "GraphicalSheet" and lists Area's fields
            // plus sheet and legend layout. SquareFeet_Processor is its only processor-only name.
            // The GraphicalFloorPlan type gets just the processor row at the end.
            Properties(AddWriterInfoItem(ObjectType.FloorPlan, "ins_GraphicalSheet", "del_GraphicalSheet", "upd_GraphicalSheet", "sel_GraphicalSheetAll"),
                "AreaTemplatesLegendColumnCount", "AreaTemplatesLegendColumnWidth", "AreaTemplatesLegendHeight",
                "AreaTemplatesLegendLeft", "AreaTemplatesLegendTop", "AreaType", "AssociatedAreaTemplateId",
                "AssociatedDomainObjectId", "AssociatedDomainObjectType", "AssociatedGraphicalFloorplanId",
                "BACNET_INSTANCE_ID", "CanvasTransformMatrix", "COMMUNICATIONMASTER_DEVICE_ID",
                "COMPONENT_NUMBER_IN_COMMUNICATION_MASTER", "CrossFloorConnectionRequire", "CustomSortOrder",
                "DatabaseRevision", "DAYLIGHTING_CONTROL", "DAYLIGHTING_GROUP_ASSIGNED_ID", "DaylightingDesignType",
                "DAYTIME_DAYLIGHT_COMMISIONING_DONE", "DesignRevision", "DrawingData", "DrawingDataType",
                "FloorHeight", "FullOnContribution", "GoalLoadShedAmount", "GraphicalItemType", "Guid", "Height",
                "HierarchyLevel", "HyperionSettings", "Id", "INTEGRATION_CMD_SYSTEM", "IntegrationId",
                "IS_DAYTIME_DAYLIGHTING_ALWAYS_ENABLED", "IsDefault", "IsFloorHidden", "IsLeaf", "IsPartitioned",
                "IsPartitionedSubArea", "IsRegion", "LegendColumnCount", "LegendColumnWidth", "LegendHeight",
                "LegendLeft", "LegendTop", "LoadShedAllowed", "MasterProcessorId", "MinimumLightLevel",
                "MultiplierCount", "Name", "NaturalLightOptimizerID", "NEEDS_TO_READ_BACK_FROM_OBLANIA",
                "NIGHTTIME_DAYLIGHT_COMMISIONING_DONE", "NIGHTTIME_LIGHTS_EQUAL_EMERGENCY", "ObjectActivationState",
                "ObjectType", "OCCUPANCYCONTROLTYPE", "OccupancyGroupAssignedToID", "OUTDOOR_DAYLIGHTING", "ParentId",
                "ParentType", "PartitionType", "PROCESSOR_ASSIGNED_ID", "QuickTestTimeStamp", "SelectedBackground",
                "ShadeDriveLayoutLegendColumnCount", "ShadeDriveLayoutLegendColumnWidth",
                "ShadeDriveLayoutLegendHeight", "ShadeDriveLayoutLegendLeft", "ShadeDriveLayoutLegendTop", "SortOrder",
                "SquareFeet", "SquareFeet_Processor", "TARGET_GROUP_ID", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "TransformMatrix", "UserUniqueID", "WhereUsedId", "Width",
                "Xid");
            // HVACZone lists Zone's names under its own procedures, with no sixth argument. The
            // same ten _PROCESSOR power and UniqueID names go to the processor only.
            Properties(AddWriterInfoItem(ObjectType.HVACZone, "ins_HVACZone", "del_HVACZone", "upd_HVACZone", "sel_HVACZoneAll"),
                "AddressOnLink", "BACNetId", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ControlType", "Cool1Power", "Cool1Power_PROCESSOR",
                "Cool2Power", "Cool2Power_PROCESSOR", "DatabaseRevision", "DesignRevision", "EmergencyHeatPower",
                "EmergencyHeatPower_PROCESSOR", "FanHighPower", "FanHighPower_PROCESSOR", "FanLowPower",
                "FanLowPower_PROCESSOR", "FanMediumPower", "FanMediumPower_PROCESSOR", "GuidString", "Heat1Power",
                "Heat1Power_PROCESSOR", "Heat2Power", "Heat2Power_PROCESSOR", "Heat3Power", "Heat3Power_PROCESSOR",
                "Id", "IntegrationID", "Name", "ObjectActivationState", "ObjectType", "ParentId", "ParentType",
                "RaiseLowerConfiguration", "ShadeGroupAssignedToId", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueID", "UniqueID_PROCESSOR",
                "WhereUsedId", "Xid", "ZoneColorInfo", "ZoneConfiguration", "ZoneDescription", "ZoneLayer",
                "ZoneMasterId", "ZoneNumber", "ZoneType");
            // HierarchyNode maps page and image placement fields, all written to both targets.
            Properties(AddWriterInfoItem(ObjectType.HierarchyNode, "ins_HierarchyNode", "del_HierarchyNode", "upd_HierarchyNode", "sel_HierarchyNodeAll"),
                "AssociationId", "Id", "ImageHeight", "ImageLeft", "ImageTop", "ImageWidth", "Index",
                "IsBackgroundConfigurationMode", "IsImageAssociated", "MeasurementLength", "MeasurementUnits", "Name",
                "NodePageType", "PageHeight", "PageWidth", "ShapeId", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // HyperionHoldVisorOverrideSettings passes true and repeats HyperionOverrideSettings'
            // names. LightLevelThreshold_PROCESSOR and VisorPositionForProcessor go to the
            // processor only.
            Properties(AddWriterInfoItem(ObjectType.HyperionHoldVisorOverrideSettings, "ins_HyperionHoldVisorOverrideSettings", "del_HyperionHoldVisorOverrideSettings", "upd_HyperionHoldVisorOverrideSettings", "sel_HyperionHoldVisorOverrideSettingsAll", true),
                "DatabaseRevision", "DesignRevision", "Hysteresis", "Id", "LightLevelThreshold",
                "LightLevelThreshold_PROCESSOR", "Name", "NeedsTransfer", "ObjectType", "ParentID", "ParentObjectType",
                "SortOrder", "SunnyThreshold", "SunnyTimeOut", "SunriseDarkLowAngleCutOff", "SunriseDarkRampEnd",
                "SunriseDarkRampStart", "SunsetDarkLowAngleCutOff", "SunsetDarkRampEnd", "SunsetDarkRampStart",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeUntilOverride",
                "VisorPosition", "VisorPositionForProcessor", "WhereUsedId");
            // HyperionShadowSettings lists the same names with no sixth argument and splits them
            // the same way.
            Properties(AddWriterInfoItem(ObjectType.HyperionShadowSettings, "ins_HyperionShadowSettings", "del_HyperionShadowSettings", "upd_HyperionShadowSettings", "sel_HyperionShadowSettingsAll"),
                "DatabaseRevision", "DesignRevision", "Hysteresis", "Id", "LightLevelThreshold",
                "LightLevelThreshold_PROCESSOR", "Name", "NeedsTransfer", "ObjectType", "ParentID", "ParentObjectType",
                "SortOrder", "SunnyThreshold", "SunnyTimeOut", "SunriseDarkLowAngleCutOff", "SunriseDarkRampEnd",
                "SunriseDarkRampStart", "SunsetDarkLowAngleCutOff", "SunsetDarkRampEnd", "SunsetDarkRampStart",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeUntilOverride",
                "VisorPosition", "VisorPositionForProcessor", "WhereUsedId");
            // IntegrationCommandPropertyDefinition maps PropertyName, PropertyNumber and
            // PropertySize, none of them processor-only.
            Properties(AddWriterInfoItem(ObjectType.IntegrationCommandPropertyDefinition, "ins_IntegrationCommandPropertyDefinition", "del_IntegrationCommandPropertyDefinition", "upd_IntegrationCommandPropertyDefinition", "sel_IntegrationCommandPropertyDefinitionAll"),
                "Id", "ObjectType", "ParentID", "ParentType", "PropertyName", "PropertyNumber", "PropertySize",
                "RefStringConversionObjectId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // IntegrationCommandPropertySelectionDefinition lists the same names minus
            // PropertySize, all shared.
            Properties(AddWriterInfoItem(ObjectType.IntegrationCommandPropertySelectionDefinition, "ins_IntegrationCommandPropertySelectionDefinition", "del_IntegrationCommandPropertySelectionDefinition", "upd_IntegrationCommandPropertySelectionDefinition", "sel_IntegrationCommandPropertySelectionDefinitionAll"),
                "Id", "ObjectType", "ParentID", "ParentType", "PropertyName", "PropertyNumber",
                "RefStringConversionObjectId", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // LSIFixture passes true with Fixture's property list. LSIColorTemperatureID ends in
            // "ID" and is shared, like every non-suffixed name.
            Properties(AddWriterInfoItem(ObjectType.LSIFixture, "ins_LSIFixture", "del_LSIFixture", "upd_LSIFixture", "sel_LSIFixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // FIXTURE_SPS is paired with LSIFixture.
            AddWriterInfoItem(ObjectType.LSIFixture, ObjectType.FIXTURE_SPS);
            // LedClassicFixture passes true with the same Fixture list.
            // LedClassicFixtureInfoID_Processor goes to the processor only, and
            // LedClassicFixtureInfoID to both.
            Properties(AddWriterInfoItem(ObjectType.LedClassicFixture, "ins_LedClassicFixture", "del_LedClassicFixture", "upd_LedClassicFixture", "sel_LedClassicFixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // FIXTURE_LED_CLASSIC is paired with LedClassicFixture.
            AddWriterInfoItem(ObjectType.LedClassicFixture, ObjectType.FIXTURE_LED_CLASSIC);
            // LedFixture passes true with the Fixture list. LedFixtureInfoID_Processor and
            // LedFixtureLampWattageID_Processor go to the processor only.
            Properties(AddWriterInfoItem(ObjectType.LedFixture, "ins_LedFixture", "del_LedFixture", "upd_LedFixture", "sel_LedFixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // FIXTURE_LED is paired with LedFixture.
            AddWriterInfoItem(ObjectType.LedFixture, ObjectType.FIXTURE_LED);
            // LineShape passes true and maps AssociatedDomainObjectID, written to both targets.
            Properties(AddWriterInfoItem(ObjectType.LineShape, "ins_LineShape", "del_LineShape", "upd_LineShape", "sel_LineShapeAll", true),
                "AssociatedDomainObjectID", "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType",
                "ParentId", "ParentType", "SortOrder", "WhereUsedId");
            // LocationCity maps region data such as Latitude, Longitude and TimeZoneInfoID. It has
            // no SortOrder or ParentId.
            Properties(AddWriterInfoItem(ObjectType.LocationCity, "ins_LocationCity", "del_LocationCity", "upd_LocationCity", "sel_LocationCityAll"),
                "Description", "DescriptionStringID", "DescriptionVisualID", "Frequency", "Id", "IntlBreakerSizeID",
                "IntlVoltageGuideID", "Latitude", "LocationCityId", "LocationStateID", "LocationTimeZoneInfoID",
                "Longitude", "RFFrequency", "SecondVoltageID", "TimeZoneInfoID", "TransformerType");
            // LookupTableConversion maps NumberOfPairs, RefValue and ThirdPartyString, none of
            // them processor-only.
            Properties(AddWriterInfoItem(ObjectType.LookupTableConversion, "ins_LookupTableConversion", "del_LookupTableConversion", "upd_LookupTableConversion", "sel_LookupTableConversionAll"),
                "CaseSensitivity", "Direction", "Id", "Name", "NumberOfPairs", "ObjectType", "ParentID", "ParentType",
                "RefValue", "SortOrder", "ThirdPartyString", "WhereUsedId");
            // MasterRaiseLowerProgrammingModel sends LightingControlType_Processor to the
            // processor only. RaiseLowerData and the preset ids are shared.
            Properties(AddWriterInfoItem(ObjectType.MasterRaiseLowerProgrammingModel, "ins_MasterRaiseLowerProgrammingModel", "del_MasterRaiseLowerProgrammingModel", "upd_MasterRaiseLowerProgrammingModel", "sel_MasterRaiseLowerProgrammingModelAll"),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "HeldButtonAction", "HoldPresetId", "HoldTime", "Id", "LedLogic",
                "LightingControlType", "LightingControlType_Processor", "MasterProcessorId", "Name", "NeedsTransfer",
                "Notes", "ObjectType", "OffPresetID", "OnPresetID", "ParentId", "ParentType", "PresetId",
                "PressPresetId", "RaiseLowerData", "ReferencePresetIDForLed", "ReferencePresetIDForLedToProcessor",
                "ReleasePresetId", "SortOrder", "StopQedShadesIfMoving", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "ThreeWayToggle", "UseReverseLedLogic", "VariableId",
                "WhereUsedId", "Xid");
            // The OccupancyVacancySensorConnection type uses procedures named
            // "OccVacSensorConnection" and passes true. LightingPresetIDForProcessor,
            // ShadeGroupOnePresetIDForProcessor and ShadeGroupTwoPresetIDForProcessor go to the
            // processor only. Lower-case names like lighting_preset_type become
            // "@lighting_preset_type" and are shared.
            Properties(AddWriterInfoItem(ObjectType.OccupancyVacancySensorConnection, "ins_OccVacSensorConnection", "del_OccVacSensorConnection", "upd_OccVacSensorConnection", "sel_OccVacSensorConnectionAll", true),
                "AssignedSensorType", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ContactClosureInputNormalState", "DatabaseRevision",
                "DesignRevision", "FixtureLightFeedbackSetting", "Id", "IsCalibrated", "lighting_preset_type",
                "LightingControlType", "LightingPresetID", "LightingPresetIDForProcessor", "ModelInfoID", "Name",
                "ObjectType", "OccupancySensorSensitivity", "OccupancySensorTimeoutInTensOfSeconds", "ParentId",
                "ParentType", "ProcessorSensorConnectionNumber", "ProgrammingModelID", "ReportingRateInSeconds",
                "ScalingFactorValue", "SensorConnectionNumber", "shade_group1_preset_type", "shade_group2_preset_type",
                "ShadeGroupOneControlType", "ShadeGroupOnePresetID", "ShadeGroupOnePresetIDForProcessor",
                "ShadeGroupTwoControlType", "ShadeGroupTwoPresetID", "ShadeGroupTwoPresetIDForProcessor", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // PegasusLink lists Link's names under its own procedures, with no sixth argument.
            // None of them is processor-only.
            Properties(AddWriterInfoItem(ObjectType.PegasusLink, "ins_PegasusLink", "del_PegasusLink", "upd_PegasusLink", "sel_PegasusLinkAll"),
                "AssociatedAreaID", "Channel", "DatabaseRevision", "DesignRevision", "ExtendedPanId", "Guid", "Id",
                "LDKID", "LDKNetworlorneRenKey", "LinkInfoID", "MaximumDeviceNumber", "MaxNumberOfDevicesOnLink",
                "Name", "NetworkName", "NetworlorneRenKey", "NumberOfRepeaters", "ObjectType", "PanID", "ParentId",
                "ParentType", "RefreshRate", "SortOrder", "SubnetAddress", "SystemRFChannel", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "Xid");
            // PhantomHVACZone repeats Zone's names and ten-name processor split under its own
            // procedures.
            Properties(AddWriterInfoItem(ObjectType.PhantomHVACZone, "ins_PhantomHVACZone", "del_PhantomHVACZone", "upd_PhantomHVACZone", "sel_PhantomHVACZoneAll"),
                "AddressOnLink", "BACNetId", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ControlType", "Cool1Power", "Cool1Power_PROCESSOR",
                "Cool2Power", "Cool2Power_PROCESSOR", "DatabaseRevision", "DesignRevision", "EmergencyHeatPower",
                "EmergencyHeatPower_PROCESSOR", "FanHighPower", "FanHighPower_PROCESSOR", "FanLowPower",
                "FanLowPower_PROCESSOR", "FanMediumPower", "FanMediumPower_PROCESSOR", "GuidString", "Heat1Power",
                "Heat1Power_PROCESSOR", "Heat2Power", "Heat2Power_PROCESSOR", "Heat3Power", "Heat3Power_PROCESSOR",
                "Id", "IntegrationID", "Name", "ObjectActivationState", "ObjectType", "ParentId", "ParentType",
                "RaiseLowerConfiguration", "ShadeGroupAssignedToId", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueID", "UniqueID_PROCESSOR",
                "WhereUsedId", "Xid", "ZoneColorInfo", "ZoneConfiguration", "ZoneDescription", "ZoneLayer",
                "ZoneMasterId", "ZoneNumber", "ZoneType");
            // PicoSensorConnection passes true and lists the OccupancyVacancySensorConnection
            // names without OccupancySensorSensitivity. The same three ForProcessor preset ids go
            // to the processor only.
            Properties(AddWriterInfoItem(ObjectType.PicoSensorConnection, "ins_PicoSensorConnection", "del_PicoSensorConnection", "upd_PicoSensorConnection", "sel_PicoSensorConnectionAll", true),
                "AssignedSensorType", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ContactClosureInputNormalState", "DatabaseRevision",
                "DesignRevision", "FixtureLightFeedbackSetting", "Id", "IsCalibrated", "lighting_preset_type",
                "LightingControlType", "LightingPresetID", "LightingPresetIDForProcessor", "ModelInfoID", "Name",
                "ObjectType", "OccupancySensorTimeoutInTensOfSeconds", "ParentId", "ParentType",
                "ProcessorSensorConnectionNumber", "ProgrammingModelID", "ReportingRateInSeconds",
                "ScalingFactorValue", "SensorConnectionNumber", "shade_group1_preset_type", "shade_group2_preset_type",
                "ShadeGroupOneControlType", "ShadeGroupOnePresetID", "ShadeGroupOnePresetIDForProcessor",
                "ShadeGroupTwoControlType", "ShadeGroupTwoPresetID", "ShadeGroupTwoPresetIDForProcessor", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // PolygonShape passes true and maps only common fields.
            Properties(AddWriterInfoItem(ObjectType.PolygonShape, "ins_PolygonShape", "del_PolygonShape", "upd_PolygonShape", "sel_PolygonShapeAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId", "ParentType",
                "SortOrder", "WhereUsedId");
            // PowerSupplyTLink lists the same names as TLinkSegment, under its own procedures and
            // with no sixth argument.
            Properties(AddWriterInfoItem(ObjectType.PowerSupplyTLink, "ins_PowerSupplyTLink", "del_PowerSupplyTLink", "upd_PowerSupplyTLink", "sel_PowerSupplyTLinkAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId", "ParentType",
                "PowerSpplyOutputId", "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "WhereUsedId");
            // RaiseLowerProjectPreference maps RaiseLevel, LowerLevel and RaiseLowerDirection, all
            // shared.
            Properties(AddWriterInfoItem(ObjectType.RaiseLowerProjectPreference, "ins_RaiseLowerProjectPreference", "del_RaiseLowerProjectPreference", "upd_RaiseLowerProjectPreference", "sel_RaiseLowerProjectPreferenceAll"),
                "Id", "LowerLevel", "ObjectType", "ParentID", "ParentType", "RaiseLevel", "RaiseLowerDirection",
                "SortOrder", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID",
                "WhereUsedId");
            // RangeBasedCondition repeats Condition's names. SecondOperand_Processor and
            // ThirdOperand_Processor go to the processor only.
            Properties(AddWriterInfoItem(ObjectType.RangeBasedCondition, "ins_RangeBasedCondition", "del_RangeBasedCondition", "upd_RangeBasedCondition", "sel_RangeBasedConditionAll"),
                "ConditionType", "DatabaseRevision", "DesignRevision", "EvaluationOperator", "FirstOperandObjectID",
                "FirstOperandObjectType", "FirstOperandRefProperty", "Id", "ObjectType", "ParentId", "ParentType",
                "SecondOperand", "SecondOperand_Processor", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "ThirdOperand", "ThirdOperand_Processor", "WhereUsedId");
            // ReceptacleControlStationDevice lists Dimmer's names under its own procedures and
            // without true. Only AssociatedTemplateId_Processor and RS232Parameters_Processor go
            // to the processor alone.
            Properties(AddWriterInfoItem(ObjectType.ReceptacleControlStationDevice, "ins_ReceptacleControlStationDevice", "del_ReceptacleControlStationDevice", "upd_ReceptacleControlStationDevice", "sel_ReceptacleControlStationDeviceAll"),
                "AddressOfProcessorInSystem", "AddressOfSystemInDomain", "AddressOfSystemInDomainProc",
                "AlternateDNSAddress", "AppliedEngravingType", "AssignedFixtureID", "AssignedPoEPortConnectableID",
                "AssociatedFixtureAssignmentID", "AssociatedTemplateId", "AssociatedTemplateId_Processor",
                "AutoAssignDevices", "BacklightLevel", "BACNetId", "BaudRate", "ColorInfoId", "Comments",
                "CommunicationsMasterDeviceID", "CommunicationsMasterDeviceType", "CustomButtonKitModelNumber",
                "CustomControlData", "DatabaseRevision", "DefaultGateway", "Description", "DesignRevision",
                "DeviceClass", "DeviceType", "DHCPEnabled", "DisplayName", "GangPosition", "GatewayProcessorID",
                "Guid", "HardwareModelSolutionId", "HardwareRevision", "HttpsProxyHostname", "HttpsProxyPort", "Id",
                "InputReceived", "IntegrationID", "IPAddress", "IsAuto", "IsBACnetEnabled",
                "IsConnectedToBuildingNetwork", "IsEmergencyController", "IsHttpsProxyEnabled", "IsManuallyProgrammed",
                "IsSceneSaveEnabled", "IsSocksProxyEnabled", "IsUserDefined", "IsUsingV2Certificate",
                "IsXidUsedForCloudSyncing", "KeypadEcpAddress", "LastIssuedComponentNumber", "LinkNumber", "LoobKey",
                "MacAddress", "MaestroDeviceType", "MasterSliderID", "ModelInfoID", "ModelInfoId", "ModelIsLocked",
                "ModelNumber", "MulticastAddress", "Name", "Notes", "NumberOfComponents", "NumberOfFinsBroken",
                "NumberOfFixtures", "ObjectActivationState", "ObjectType", "OrderOnCommunicationLink", "OutputNumber",
                "ParentID", "ParentId", "ParentPoESwitchID", "ParentType", "PersonalizationID",
                "PoEPortConnectableObjectType", "PortNumber", "Position", "PowerPanelModelSolutionId",
                "PowerSupplyModelInfoId", "PowerSupplyOutputAssignedToID", "PreferredDNSAddress", "ProcessorAddress",
                "ProcessorAssignedViaEthernet", "ProcessorCertificate", "ProcessorSystemAssignedTo",
                "ProcessorSystemAssignedToId", "ProcWhiteListDuringLastEsclation", "ProgrammingId", "QuickTestStatus",
                "RequiresBackBox", "RequiresPicoPedestal", "RequiresReplacementKey", "RequiresThirdPartySwitch",
                "RequiresTranslucentLid", "RFDeviceSlot", "RisEcpAddress", "RS232ConnectionType",
                "RS232Parameters_Processor", "SerialNumber", "SerialNumberAsString", "SerialNumberState",
                "ShadeGroupCount", "ShowWarning", "SocksProxyHostname", "SocksProxyPort", "SortOrder", "SubnetMask",
                "SubsystemActivationStatus", "SubsystemCertificate", "SubsystemCertificateV2", "SubSystemPrivateKey",
                "SubSystemPrivateKeyV2", "SystemID", "TcpAddress", "TcpPort", "TcpPrivateIPOnly", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueLocalIPv6NetworkAddress",
                "UseLensMaskingKit", "UseRecessedMountingBracket", "UseTcpConnection", "WhereUsedId", "Xid");
            // Relationship repeats Condition's names and the same two processor-only operands.
            Properties(AddWriterInfoItem(ObjectType.Relationship, "ins_Relationship", "del_Relationship", "upd_Relationship", "sel_RelationshipAll"),
                "ConditionType", "DatabaseRevision", "DesignRevision", "EvaluationOperator", "FirstOperandObjectID",
                "FirstOperandObjectType", "FirstOperandRefProperty", "Id", "ObjectType", "ParentId", "ParentType",
                "SecondOperand", "SecondOperand_Processor", "SortOrder", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "ThirdOperand", "ThirdOperand_Processor", "WhereUsedId");
            // ShadeFixture passes true with the Fixture list, so shade fields like
            // ShadeJogTime_PROCESSOR and TubeRadius_PROCESSOR go to the processor only. Eight
            // types are paired with it next.
            Properties(AddWriterInfoItem(ObjectType.ShadeFixture, "ins_ShadeFixture", "del_ShadeFixture", "upd_ShadeFixture", "sel_ShadeFixtureAll", true),
                "AbsoluteMinimumLevel", "AssociatedFixtureGroupId", "AvailableFanSpeeds", "AvailableMiscModes",
                "AvailableMiscModes_Processor", "AvailableOperatingModes", "BallastFactor", "BallastInfoId",
                "BallastInterfaceId", "BeamID", "BeamID_Processor", "BlankingPulse", "BlipTimeOffset", "BlipWidth",
                "CeilingThicknessTypeID", "CeilingThicknessTypeID_Processor", "ChangeOverType", "ChassisFinishID",
                "ChassisFinishID_Processor", "ClosureType", "ColorID", "ColorTemperatureID", "ColorTempTypeID",
                "ColorTempTypeID_Processor", "ColorTypeID", "ColorTypeID_Processor", "ConfigurableFixtureProperties",
                "ContactClosureOutputType", "ControlMethodInfoID", "ControlMethodInfoID_Processor",
                "CoolDeltaStage1Off", "CoolDeltaStage1On", "CoolDeltaStage2Off", "CoolDeltaStage2On",
                "CurrentLoadTypePropertiesType", "CurrentSpeed", "CurrentSpeed_PROCESSOR", "DatabaseRevision",
                "DefaultControlsID", "DefaultPulseTime", "DefaultSpeed", "DefaultSpeed_PROCESSOR", "DesignRevision",
                "DimmingRange", "DrawSide", "DriveType", "DriveType_PROCESSOR", "EcoOffset", "ElectronicBypassTime",
                "Fabric_PROCESSOR", "FabricColor", "FabricFamily", "FabricModelNumber", "FabricThickness",
                "FabricThickness_PROCESSOR", "FabricType", "FanType", "FilterChangeInterval",
                "FixtureControllerModelInfo", "FixtureDescription", "FixtureInfoID", "FixtureLampType",
                "FixtureWattage", "FrequencyFiltering", "HangingOptionTypeID", "HangingOptionTypeID_Processor",
                "HardStart", "HeatDeltaStage1Off", "HeatDeltaStage1On", "HeatDeltaStage2Off", "HeatDeltaStage2On",
                "HeatDeltaStage3Off", "HeatDeltaStage3On", "HighEnd", "Id", "InterlockDelay", "JogTime",
                "JogToLatchTime", "JogTypeDistance", "JogTypeDistance_PROCESSOR", "LampLifeExpectancy", "LampQuantity",
                "LampWattage", "LedClassicFixtureInfoID", "LedClassicFixtureInfoID_Processor", "LedFixtureInfoID",
                "LedFixtureInfoID_Processor", "LedFixtureLampWattageID", "LedFixtureLampWattageID_Processor", "LensID",
                "LensTypeID", "LensTypeID_Processor", "LoadInterfaceId", "LoadInterfaceQuantity", "LoadType", "LowEnd",
                "LSIColorTemperatureID", "LumenOutputID", "MaintenanceInterval", "ManufacturerModel",
                "ManufacturerName", "MaxCoolSetpoint", "MaxHeatSetpoint", "MinCoolSetpoint", "MinHeatSetpoint",
                "MinimumOffTime", "MinimumRunTime", "MountingTypeID", "MountType", "MountType_PROCESSOR", "Name",
                "NormalState", "Notes", "NumberCoolStages", "NumberFanStages", "NumberHeatStages", "ObjectType",
                "OpennessFactor", "OperatingTemperatureAnticipator", "OperatingTemperatureOffset", "OptionsID",
                "OptionsTypeID", "OptionsTypeID_Processor", "OptionTypes", "OtherShadeDetails",
                "OtherShadeDetails_PROCESSOR", "ParentId", "ParentType", "PhaseControl", "PhysicalHighEnd",
                "PhysicalLowEnd", "PowerType", "PriceCurrency", "PriceValue", "ProductReferenceKey", "RegionID",
                "SetPointHeatCoolDelta", "ShadeCommunicationType", "ShadeCommunicationType_PROCESSOR",
                "ShadeJogDistance", "ShadeJogDistance_PROCESSOR", "ShadeJogTime", "ShadeJogTime_PROCESSOR",
                "ShadeSize", "ShadeSize_PROCESSOR", "ShadeType", "ShadeType_PROCESSOR", "ShadeType_Processor",
                "ShellFinishID", "ShellFinishID_Processor", "ShieldID", "SideChannels", "SideChannels_PROCESSOR",
                "SizeID", "Slushing", "SoftStart", "SoftwarePll", "SortOrder", "SystemType", "TemperatureUnits",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TimeToOff",
                "TopTreatment", "TopTreatment_PROCESSOR", "TubeRadius", "TubeRadius_PROCESSOR",
                "VenetianBlindTiltJogDistance", "VenetianBlindTiltJogDistance_PROCESSOR", "VenetianBlindTiltJogTime",
                "VenetianBlindTiltJogTime_PROCESSOR", "VenetianBlindTiltSize", "VenetianBlindTiltSize_PROCESSOR",
                "VenetianBlindTiltSpeed", "VenetianBlindTiltSpeed_PROCESSOR", "Voltage",
                "VoltageCompensationAlgorithm", "VoltageCompensationDisabled", "WhereUsedId", "WindowCount",
                "WindowCount_PROCESSOR", "WindowHeight", "WindowHeight_PROCESSOR", "WindowWidth",
                "WindowWidth_PROCESSOR", "Xid");
            // This call and the seven after it pair DIRECTIONALLED_FIXTURE through
            // VenetianBlindFixture with ShadeFixture. ShutterSwitchLeg is in this run, not under
            // SwitchLeg or ShadeSwitchLeg.
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.DIRECTIONALLED_FIXTURE);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.FIXTURE_ROLLER_SHADE);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.FIXTURE_CELLULAR_SHADE);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.BelridorShadeFixture);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.BelridorKoMaxxlFixture);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.ShutterFixture);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.ShutterSwitchLeg);
            AddWriterInfoItem(ObjectType.ShadeFixture, ObjectType.VenetianBlindFixture);
            // ShadeGroupButtonGroupTemplate sends ObjectTypeForProcessor, ParentIdForProcessor and
            // SortOrderForProcessor to the processor only. ShadeGroupsToControl is shared.
            Properties(AddWriterInfoItem(ObjectType.ShadeGroupButtonGroupTemplate, "ins_ShadeGroupButtonGroupTemplate", "del_ShadeGroupButtonGroupTemplate", "upd_ShadeGroupButtonGroupTemplate", "sel_ShadeGroupButtonGroupTemplateAll"),
                "ButtonGroupTemplateType", "DatabaseRevision", "Id", "Name", "ObjectTypeForProcessor",
                "ParentButtonGroupID", "ParentIdForProcessor", "ParentObjectType", "ShadeGroupsToControl", "SortOrder",
                "SortOrderForProcessor", "TemplateButtonGroupInfoID", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId");
            // ShadeSwitchLeg passes true. Beyond SwitchLeg's eight processor-only names, it also
            // sends CalibrationPoint_PROCESSOR, CloseLimit_PROCESSOR, Fabric_PROCESSOR,
            // OpenLimit_PROCESSOR and ShadeType_PROCESSOR to the processor only. It adds FacadeID
            // as a shared name.
            Properties(AddWriterInfoItem(ObjectType.ShadeSwitchLeg, "ins_ShadeSwitchLeg", "del_ShadeSwitchLeg", "upd_ShadeSwitchLeg", "sel_ShadeSwitchLegAll", true),
                "AbsoluteMaximumLevel", "AbsoluteMaximumLevel_PROCESSOR", "AbsoluteMinimumLevel",
                "AbsoluteMinimumLevel_PROCESSOR", "AFCI", "AssociatedZoneId", "BallastInterfaceID", "BurnInTime",
                "CalibrationPoint", "CalibrationPoint_PROCESSOR", "CloseLimit", "CloseLimit_PROCESSOR",
                "ControllableOutputNumber", "ControllerID", "ControllerType", "DatabaseRevision",
                "DaylightingDesignType", "DesignRevision", "ELCDModelInfoID", "ElectronicBypassLevel",
                "ElectronicBypassLevel_PROCESSOR", "EmergencyLevel", "EmergencyModeType", "Fabric", "Fabric_PROCESSOR",
                "FacadeID", "Feed", "Fullness", "Gain", "GainGroupId", "GraphicalData", "HighEnd", "HighEnd_PROCESSOR",
                "Id", "InrushDelay", "IntegrationId", "IsNightLight", "LampLifeExpectancy", "LampPreWarningTime",
                "LampRunHoursThreshold", "LastValidatedTime", "LoadType", "LoadType_Processor", "LowEnd",
                "LowEnd_PROCESSOR", "ManualOverrideLevel", "ManualOverrideLevel_PROCESSOR", "MountType", "Name",
                "NightLightLevel", "ObjectActivationState", "ObjectType", "OpenLimit", "OpenLimit_PROCESSOR",
                "OperatorSideType", "OtherShadeDetails", "OutputNumberOnLink", "ParentId", "ParentType",
                "ProgrammedOffLevel", "ProgrammedOffLevel_PROCESSOR", "ShadeOperator", "ShadeType",
                "ShadeType_PROCESSOR", "ShadeValidationResult", "SideChannels", "SortOrder", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "WindowCount",
                "WindowHeight", "WindowWidths", "Xid");
            // ShadeSwitchLegMotorizedDrapery and VenetianBlindSwitchLeg are paired with
            // ShadeSwitchLeg in this call and the next.
            AddWriterInfoItem(ObjectType.ShadeSwitchLeg, ObjectType.ShadeSwitchLegMotorizedDrapery);
            AddWriterInfoItem(ObjectType.ShadeSwitchLeg, ObjectType.VenetianBlindSwitchLeg);
            // ShadeZone passes true and lists Zone's names plus ShadeGroupAssignedToId_PROCESSOR.
            // That makes eleven processor-only names, against Zone's ten.
            Properties(AddWriterInfoItem(ObjectType.ShadeZone, "ins_ShadeZone", "del_ShadeZone", "upd_ShadeZone", "sel_ShadeZoneAll", true),
                "AddressOnLink", "BACNetId", "CommunicationsMasterDeviceID", "ComponentNumber",
                "ComponentNumberInCommunicationsMaster", "ControlType", "Cool1Power", "Cool1Power_PROCESSOR",
                "Cool2Power", "Cool2Power_PROCESSOR", "DatabaseRevision", "DesignRevision", "EmergencyHeatPower",
                "EmergencyHeatPower_PROCESSOR", "FanHighPower", "FanHighPower_PROCESSOR", "FanLowPower",
                "FanLowPower_PROCESSOR", "FanMediumPower", "FanMediumPower_PROCESSOR", "GuidString", "Heat1Power",
                "Heat1Power_PROCESSOR", "Heat2Power", "Heat2Power_PROCESSOR", "Heat3Power", "Heat3Power_PROCESSOR",
                "Id", "IntegrationID", "Name", "ObjectActivationState", "ObjectType", "ParentId", "ParentType",
                "RaiseLowerConfiguration", "ShadeGroupAssignedToId", "ShadeGroupAssignedToId_PROCESSOR", "SortOrder",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueID",
                "UniqueID_PROCESSOR", "WhereUsedId", "Xid", "ZoneColorInfo", "ZoneConfiguration", "ZoneDescription",
                "ZoneLayer", "ZoneMasterId", "ZoneNumber", "ZoneType");
            // HawaiiBlind, SevenSeriesBlind and SoftSheerZone are paired with ShadeZone in this
            // call and the next two. VenetianBlindZone joins them at the end of the method.
            AddWriterInfoItem(ObjectType.ShadeZone, ObjectType.HawaiiBlind);
            AddWriterInfoItem(ObjectType.ShadeZone, ObjectType.SevenSeriesBlind);
            AddWriterInfoItem(ObjectType.ShadeZone, ObjectType.SoftSheerZone);
            // ShapeContainer maps seven names under ParentAreaId.
            Properties(AddWriterInfoItem(ObjectType.ShapeContainer, "ins_ShapeContainer", "del_ShapeContainer", "upd_ShapeContainer", "sel_ShapeContainerAll"),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ParentAreaId", "SortOrder", "WhereUsedId");
            // ShapePoint maps X and Y with the common fields. It has no ObjectType entry.
            Properties(AddWriterInfoItem(ObjectType.ShapePoint, "ins_ShapePoint", "del_ShapePoint", "upd_ShapePoint", "sel_ShapePointAll"),
                "DatabaseRevision", "Id", "Name", "ParentID", "SortOrder", "WhereUsedId", "X", "Y");
            // SimpleConditionalProgrammingModel passes true. LightingControlType_Processor goes to
            // the processor only, and ReferencePresetIDForLedToProcessor is shared.
            Properties(AddWriterInfoItem(ObjectType.SimpleConditionalProgrammingModel, "ins_SimpleConditionalProgrammingModel", "del_SimpleConditionalProgrammingModel", "upd_SimpleConditionalProgrammingModel", "sel_SimpleConditionalProgrammingModelAll", true),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "HeldButtonAction", "HoldPresetId", "HoldTime", "Id", "LedLogic",
                "LightingControlType", "LightingControlType_Processor", "MasterProcessorId", "Name", "NeedsTransfer",
                "Notes", "ObjectType", "OffPresetID", "OnPresetID", "ParentId", "ParentType", "PresetId",
                "PressPresetId", "ReferencePresetIDForLed", "ReferencePresetIDForLedToProcessor", "ReleasePresetId",
                "SortOrder", "StopQedShadesIfMoving", "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID",
                "TemplateUsedID", "ThreeWayToggle", "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // SimpleDualActionProgrammingModel passes true. DoubleTapPresetIdForProcessor,
            // PressPresetIdForProcessor, ReleasePresetIdForProcessor and
            // LightingControlType_Processor go to the processor only. ObjectTypeToProcessor ends
            // in "ToProcessor" and is shared.
            Properties(AddWriterInfoItem(ObjectType.SimpleDualActionProgrammingModel, "ins_SimpleDualActionProgrammingModel", "del_SimpleDualActionProgrammingModel", "upd_SimpleDualActionProgrammingModel", "sel_SimpleDualActionProgrammingModelAll", true),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "DoubleTapPresetIdForProcessor", "HeldButtonAction", "HoldPresetId",
                "HoldTime", "Id", "LedLogic", "LightingControlType", "LightingControlType_Processor",
                "MasterProcessorId", "Name", "NeedsTransfer", "Notes", "ObjectType", "ObjectTypeToProcessor",
                "OffPresetID", "OnPresetID", "ParentId", "ParentType", "PresetId", "PressPresetId",
                "PressPresetIdForProcessor", "ReferencePresetIDForLed", "ReferencePresetIDForLedToProcessor",
                "ReleasePresetId", "ReleasePresetIdForProcessor", "SortOrder", "StopQedShadesIfMoving", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "ThreeWayToggle",
                "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // SingleSceneRaiseLowerProgrammingModel sends LightingControlType_Processor and
            // PresetIdForProcessor to the processor only. PresetId and RaiseLowerData are shared.
            Properties(AddWriterInfoItem(ObjectType.SingleSceneRaiseLowerProgrammingModel, "ins_SingleSceneRaiseLowerProgrammingModel", "del_SingleSceneRaiseLowerProgrammingModel", "upd_SingleSceneRaiseLowerProgrammingModel", "sel_SingleSceneRaiseLowerProgrammingModelAll"),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetId", "HeldButtonAction", "HoldPresetId", "HoldTime", "Id", "LedLogic",
                "LightingControlType", "LightingControlType_Processor", "MasterProcessorId", "Name", "NeedsTransfer",
                "Notes", "ObjectType", "OffPresetID", "OnPresetID", "ParentId", "ParentType", "PresetId",
                "PresetIdForProcessor", "PressPresetId", "RaiseLowerData", "ReferencePresetIDForLed",
                "ReferencePresetIDForLedToProcessor", "ReleasePresetId", "SortOrder", "StopQedShadesIfMoving",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "ThreeWayToggle",
                "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // SliderControlStationDevice lists Dimmer's names under its own procedures. The same
            // two names, AssociatedTemplateId_Processor and RS232Parameters_Processor, go to the
            // processor only.
            Properties(AddWriterInfoItem(ObjectType.SliderControlStationDevice, "ins_SliderControlStationDevice", "del_SliderControlStationDevice", "upd_SliderControlStationDevice", "sel_SliderControlStationDeviceAll"),
                "AddressOfProcessorInSystem", "AddressOfSystemInDomain", "AddressOfSystemInDomainProc",
                "AlternateDNSAddress", "AppliedEngravingType", "AssignedFixtureID", "AssignedPoEPortConnectableID",
                "AssociatedFixtureAssignmentID", "AssociatedTemplateId", "AssociatedTemplateId_Processor",
                "AutoAssignDevices", "BacklightLevel", "BACNetId", "BaudRate", "ColorInfoId", "Comments",
                "CommunicationsMasterDeviceID", "CommunicationsMasterDeviceType", "CustomButtonKitModelNumber",
                "CustomControlData", "DatabaseRevision", "DefaultGateway", "Description", "DesignRevision",
                "DeviceClass", "DeviceType", "DHCPEnabled", "DisplayName", "GangPosition", "GatewayProcessorID",
                "Guid", "HardwareModelSolutionId", "HardwareRevision", "HttpsProxyHostname", "HttpsProxyPort", "Id",
                "InputReceived", "IntegrationID", "IPAddress", "IsAuto", "IsBACnetEnabled",
                "IsConnectedToBuildingNetwork", "IsEmergencyController", "IsHttpsProxyEnabled", "IsManuallyProgrammed",
                "IsSceneSaveEnabled", "IsSocksProxyEnabled", "IsUserDefined", "IsUsingV2Certificate",
                "IsXidUsedForCloudSyncing", "KeypadEcpAddress", "LastIssuedComponentNumber", "LinkNumber", "LoobKey",
                "MacAddress", "MaestroDeviceType", "MasterSliderID", "ModelInfoID", "ModelInfoId", "ModelIsLocked",
                "ModelNumber", "MulticastAddress", "Name", "Notes", "NumberOfComponents", "NumberOfFinsBroken",
                "NumberOfFixtures", "ObjectActivationState", "ObjectType", "OrderOnCommunicationLink", "OutputNumber",
                "ParentID", "ParentId", "ParentPoESwitchID", "ParentType", "PersonalizationID",
                "PoEPortConnectableObjectType", "PortNumber", "Position", "PowerPanelModelSolutionId",
                "PowerSupplyModelInfoId", "PowerSupplyOutputAssignedToID", "PreferredDNSAddress", "ProcessorAddress",
                "ProcessorAssignedViaEthernet", "ProcessorCertificate", "ProcessorSystemAssignedTo",
                "ProcessorSystemAssignedToId", "ProcWhiteListDuringLastEsclation", "ProgrammingId", "QuickTestStatus",
                "RequiresBackBox", "RequiresPicoPedestal", "RequiresReplacementKey", "RequiresThirdPartySwitch",
                "RequiresTranslucentLid", "RFDeviceSlot", "RisEcpAddress", "RS232ConnectionType",
                "RS232Parameters_Processor", "SerialNumber", "SerialNumberAsString", "SerialNumberState",
                "ShadeGroupCount", "ShowWarning", "SocksProxyHostname", "SocksProxyPort", "SortOrder", "SubnetMask",
                "SubsystemActivationStatus", "SubsystemCertificate", "SubsystemCertificateV2", "SubSystemPrivateKey",
                "SubSystemPrivateKeyV2", "SystemID", "TcpAddress", "TcpPort", "TcpPrivateIPOnly", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "UniqueLocalIPv6NetworkAddress",
                "UseLensMaskingKit", "UseRecessedMountingBracket", "UseTcpConnection", "WhereUsedId", "Xid");
            // TextShape passes true and maps only common fields.
            Properties(AddWriterInfoItem(ObjectType.TextShape, "ins_TextShape", "del_TextShape", "upd_TextShape", "sel_TextShapeAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "Name", "ObjectType", "ParentId", "ParentType",
                "SortOrder", "WhereUsedId");
            // ToggleProgrammingModel sends DoubleTapPresetIdForProcessor,
            // HoldPresetIdForProcessor, PresetIdForProcessor and LightingControlType_Processor to
            // the processor only. DoubleTapPresetID/DoubleTapPresetId, ParentID/ParentId and
            // PresetID/PresetId are separate strings, each added as its own shared parameter.
            Properties(AddWriterInfoItem(ObjectType.ToggleProgrammingModel, "ins_ToggleProgrammingModel", "del_ToggleProgrammingModel", "upd_ToggleProgrammingModel", "sel_ToggleProgrammingModelAll"),
                "AllowDoubleTap", "CanNotBeRaiseLowered", "DatabaseRevision", "DeleteDescendants", "DesignRevision",
                "Direction", "DoubleTapPresetID", "DoubleTapPresetId", "DoubleTapPresetIdForProcessor",
                "HeldButtonAction", "HoldPresetId", "HoldPresetIdForProcessor", "HoldTime", "Id", "LedLogic",
                "LightingControlType", "LightingControlType_Processor", "MasterProcessorId", "Name", "NeedsTransfer",
                "Notes", "ObjectType", "OffPresetID", "OnPresetID", "ParentID", "ParentId", "ParentType", "PresetID",
                "PresetId", "PresetIdForProcessor", "PressPresetId", "ReferencePresetIDForLed",
                "ReferencePresetIDForLedToProcessor", "ReleasePresetId", "SortOrder", "StopQedShadesIfMoving",
                "TemplateID", "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "ThreeWayToggle",
                "UseReverseLedLogic", "VariableId", "WhereUsedId", "Xid");
            // ZoneButtonGroupTemplate sends the same three ForProcessor names to the processor
            // only as the other button-group templates. ZonesToControl is shared.
            Properties(AddWriterInfoItem(ObjectType.ZoneButtonGroupTemplate, "ins_ZoneButtonGroupTemplate", "del_ZoneButtonGroupTemplate", "upd_ZoneButtonGroupTemplate", "sel_ZoneButtonGroupTemplateAll"),
                "ButtonGroupTemplateType", "DatabaseRevision", "Id", "Name", "ObjectTypeForProcessor",
                "ParentButtonGroupID", "ParentIdForProcessor", "ParentObjectType", "SortOrder",
                "SortOrderForProcessor", "TemplateButtonGroupInfoID", "TemplateID", "TemplateInstanceNumber",
                "TemplateReferenceID", "TemplateUsedID", "WhereUsedId", "ZonesToControl");
            // The SecurityModeSequence type uses procedures named "ModeSequence" and passes true.
            // NumberOfLoopsForProcessor and TerminatePresetIdForProcessor go to the processor
            // only. StartupSequenceState and StartupSequenceStepNumber are shared.
            Properties(AddWriterInfoItem(ObjectType.SecurityModeSequence, "ins_ModeSequence", "del_ModeSequence", "upd_ModeSequence", "sel_ModeSequenceAll", true),
                "DatabaseRevision", "DesignRevision", "Id", "IntegrationId", "Name", "NumberOfLoops",
                "NumberOfLoopsForProcessor", "ObjectType", "ParentId", "ParentType", "SequenceType", "SortOrder",
                "StartupSequenceState", "StartupSequenceStepID", "StartupSequenceStepNumber", "TemplateID",
                "TemplateInstanceNumber", "TemplateReferenceID", "TemplateUsedID", "TerminatePresetId",
                "TerminatePresetIdForProcessor", "TerminationCondition", "Time", "UseAutoTrackingForSequence",
                "WhereUsedId");
            // VenetianBlindZone is paired with ShadeZone here, well after ShadeZone's own
            // Properties call. It joins HawaiiBlind, SevenSeriesBlind and SoftSheerZone on that
            // registration.
            AddWriterInfoItem(ObjectType.ShadeZone, ObjectType.VenetianBlindZone);
            // FaceplateSystemColor names no procedures and gets no Properties call. The call
            // passes false with WrittenTo.Processor, so this type carries no property mapping from
            // this file.
            AddWriterInfoItem(ObjectType.FaceplateSystemColor, false, WrittenTo.Processor);
            // GraphicalFloorPlan gets the same procedure-less processor row as
            // FaceplateSystemColor. The FloorPlan type, by contrast, is registered above with the
            // GraphicalSheet procedures.
            AddWriterInfoItem(ObjectType.GraphicalFloorPlan, false, WrittenTo.Processor);
        }

        /// <summary>
        /// Maps each property to the stored-procedure parameter of its name; a property that the class names for
        /// the processor (..ForProcessor, .._Processor) is written to the processor only, the others to both.
        /// </summary>
        private static void Properties(WriterInfoItem item, params string[] names)
        {
            // Each name makes exactly one AddPropertyInfo call, in list order. The loop does not
            // deduplicate or normalise, so "ParentID" and "ParentId" in one list become two calls.
            // An empty names array would leave the item with no mapped properties.
            foreach (string name in names)
            {
                // The first test is case-sensitive and the second ignores case. So
                // "LightingPresetIDForProcessor" and "EncodedPresetType_ForProcessor" match the
                // first, and "CurrentSpeed_PROCESSOR" matches the second. "ParentTypeToProcessor",
                // "LedTypeProcessor", "AddressOfSystemInDomainProc",
                // "Actual_Number_Of_Command_Processors" and "AssignableObjectID_ProcessorValue"
                // match neither and take the else branch.
                if (name.EndsWith("ForProcessor", StringComparison.Ordinal) || name.EndsWith("_Processor", StringComparison.OrdinalIgnoreCase))
                {
                    // The parameter is the name with "@" in front and no other change, so
                    // "SquareFeet_Processor" becomes "@SquareFeet_Processor". The call also passes
                    // WrittenTo.Processor and the literal 0.
                    item.AddPropertyInfo(name, "@" + name, WrittenTo.Processor, 0);
                }
                else
                {
                    // Names without a processor suffix use the two-argument overload, with the
                    // parameter again formed by prefixing "@". For example, "Guid_Database"
                    // becomes "@Guid_Database" and "XId" becomes "@XId". The casing in the list is
                    // exactly the casing the parameter carries.
                    item.AddPropertyInfo(name, "@" + name);
                }
            }
        }
    }
}
