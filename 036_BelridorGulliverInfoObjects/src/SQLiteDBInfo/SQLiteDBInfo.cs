/*
 * Each enum maps the column names of one project-database table to fixed zero-based field
 * positions, so a reader can use a member's numeric value as the field index instead of finding
 * the column by name. Most tables begin with the same five columns, ObjectID, ParentID,
 * ParentType, Etag and SortOrder at 0 to 4, and add their own fields from 5. Other tables list
 * only their own columns and start them at 0. A value is meaningful only for the table its enum
 * names, and every value must match the column order of the stored rows.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
 #pragma warning disable CA1822
 #pragma warning disable CA1865

 /// <summary>
 /// SceneControllerTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SceneControllerTableColumns"/>
 public enum SceneControllerTableColumns
 {
  /// <summary>
  /// ObjectID through SortOrder at 0 to 4 form the shared row prefix, so a reader can take these
  /// five fields the same way for any enum that starts with them; the parameter, fixture and
  /// single-column enums below do not.
  /// </summary>
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// Positions 5 to 7 hold DeviceComponentNumber, CommMasterComponentNumber and CommMasterDeviceID.
  /// The same triple sits at 5 to 7 in the sensor association, sensor connection, speaker,
  /// switch-leg controller and both zone user-interface enums, so those rows share one layout up to
  /// index 7.
  /// </summary>
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  /// <summary>
  /// SceneSaveOption is the last column, so a scene-controller row has nine fields, indices 0 to 8.
  /// </summary>
  SceneSaveOption=8,
  // named by 011's writers
  CommunicationMasterComponentNumber = 9,
  CommunicationMasterDeviceId = 10
 }

 /// <summary>
 /// SceneTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SceneTableColumns"/>
 public enum SceneTableColumns
 {
  /// <summary>
  /// Scene rows carry the common prefix and then 13 columns of their own. Name is at 7, not at 5 as
  /// in many other tables, so a reader must use this enum's value rather than assume a shared name
  /// position.
  /// </summary>
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  AffectedByGuestPresenceDetection=5,
  PresetType=6,
  Name=7,
  SceneNumber=8,
  OverrideParameterValues=9,
  IsOffScene=10,
  IsDaylightingScene=11,
  SceneAttributes=12,
  Icon=13,
  UseOverrideFade=14,
  UseOverrideDelay=15,
  GuiData=16,
  /// <summary>
  /// ExtendedObjectID closes the row at 17, giving 18 fields. A new column goes after it as a
  /// member with value 18, so no existing index moves.
  /// </summary>
  ExtendedObjectID=17,
  // named by 011's writers
  GuiDataForExtraction = 18,
  Xid = 19
 }

 /// <summary>
 /// ScheduleTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ScheduleTableColumns"/>
 public enum ScheduleTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// The exception period is stored as month, day of month and year in that order, with the start
  /// at 5 to 7 and the end at 8 to 10. A reader building the start date takes index 5 for the
  /// month, 6 for the day and 7 for the year.
  /// </summary>
  ExceptionStartMonth=5,
  ExceptionStartDayOfMonth=6,
  ExceptionStartYear=7,
  ExceptionEndMonth=8,
  ExceptionEndDayOfMonth=9,
  ExceptionEndYear=10,
  DefaultScheduleType=11,
  ExceptionScheduleType=12,
 }

 /// <summary>
 /// SecurityModeTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SecurityModeTableColumns"/>
 public enum SecurityModeTableColumns
 {
  /// <summary>
  /// This table has no common prefix: SequenceStateStartup is the first field at 0 and
  /// StartupStepID the second at 1.
  /// </summary>
  SequenceStateStartup=0,
  StartupStepID=1,
 }

 /// <summary>
 /// SendOutputStringParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SendOutputStringParameterTableColumns"/>
 public enum SendOutputStringParameterTableColumns
 {
  /// <summary>
  /// Parameter tables like this one key each row by ObjectID at 0 and list only their own values
  /// after it, with no ParentID, Etag or SortOrder. Delay is at 2 here but at 1, 2 or 3 in the
  /// other parameter enums, so there is no shared Delay index.
  /// </summary>
  ObjectID=0,
  CommandID=1,
  Delay=2,
  // named by 011's writers
  ID = 3,
  COMMAND = 4
 }

 /// <summary>
 /// SensorAssociationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorAssociationTableColumns"/>
 public enum SensorAssociationTableColumns
 {
  /// <summary>
  /// Name follows the device-component triple at 8, and RefSensorObjectID closes the row at 10, so
  /// an association row has 11 fields.
  /// </summary>
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  Name=8,
  SensorAssociationInfoID=9,
  RefSensorObjectID=10,
  // named by 011's writers
  ID = 11,
  COMMUNICATIONSMASTERCOMPONENTNUMBER = 12,
  COMMUNICATIONSMASTERDEVICEID = 13,
  ASSOCIATEDSENSOROBJECTID = 14
 }

 /// <summary>
 /// SensorCalibrationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorCalibrationTableColumns"/>
 public enum SensorCalibrationTableColumns
 {
  /// <summary>
  /// Calibration values follow the prefix directly: Bandwidth at 5, Gain at 6 and Offset at 7, for
  /// an eight-field row.
  /// </summary>
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Bandwidth=5,
  Gain=6,
  Offset=7,
  // named by 011's writers
  ID = 8
 }

 /// <summary>
 /// SensorConnectionTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorConnectionTableColumns"/>
 public enum SensorConnectionTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  /// <summary>
  /// SensorConnectionNumber at 8 and ProcessorSensorConnectionNumber at 9 are separate, adjacent
  /// columns. Reading one in place of the other is off by a single index and would not fail on row
  /// length.
  /// </summary>
  SensorConnectionNumber=8,
  ProcessorSensorConnectionNumber=9,
  ModelInfoID=10,
  // named by 011's writers
  ID = 11,
  COMMMASTERDEVICE = 12
 }

 /// <summary>
 /// SensorGroupTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorGroupTableColumns"/>
 public enum SensorGroupTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// The group's name column is SensorGroupName at 5, not Name. CustomSortOrder at 7 is a separate
  /// field from SortOrder at 4.
  /// </summary>
  SensorGroupName=5,
  ModelInfoID=6,
  CustomSortOrder=7,
  BACnetID=8,
  AssociatedTemplateID=9,
  // named by 011's writers
  ID = 10,
  NAME = 11
 }

 /// <summary>
 /// SensorLinkAssociationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorLinkAssociationTableColumns"/>
 public enum SensorLinkAssociationTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  SensorID=5,
  SensorAddress=6,
  // named by 011's writers
  ID = 7
 }

 /// <summary>
 /// SensorModeManagerTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorModeManagerTableColumns"/>
 public enum SensorModeManagerTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  MasterProcID=6,
  DefaultModeID=7,
  LowerTransitionHysteresisTime=8,
  UpperTransitionHysteresisTime=9,
  SensorTimeEnableMode=10,
  /// <summary>
  /// The time window takes four adjacent columns: StartTime and StartTimeOffset at 11 and 12, then
  /// EndTime and EndTimeOffset at 13 and 14. Algorithm follows at 15, and SensorLoggingEnabled is
  /// last at 18.
  /// </summary>
  StartTime=11,
  StartTimeOffset=12,
  EndTime=13,
  EndTimeOffset=14,
  Algorithm=15,
  ChildProgModID=16,
  RefStateVariableObject=17,
  SensorLoggingEnabled=18,
  // named by 011's writers
  ID = 19,
  MASTERPROCESSORID = 20,
  FILTERINGALGORITHM = 21,
  CHILDPROGRAMROGRAMMINGMODELID = 22,
  ASSOCIATEDSTATEVARIABLEOBJECT = 23
 }

 /// <summary>
 /// SensorModeTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorModeTableColumns"/>
 public enum SensorModeTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  ModeNumber=6,
  /// <summary>
  /// LowerBoundModeLevel at 7 and UpperBoundModeLevel at 8 are neighbours with the lower bound
  /// first, so a reader taking both as a range reads 7 and then 8.
  /// </summary>
  LowerBoundModeLevel=7,
  UpperBoundModeLevel=8,
  IsSystemMode=9,
  RefStateObjectID=10,
  // named by 011's writers
  ID = 11,
  VARIABLESTATEHANDLE = 12
 }

 /// <summary>
 /// SensorSettingsTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorSettingsTableColumns"/>
 public enum SensorSettingsTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// Sensitivity, TimeoutInTensOfSeconds and SensorMode at 5 to 7 end an eight-field row.
  /// </summary>
  Sensitivity=5,
  TimeoutInTensOfSeconds=6,
  SensorMode=7,
  // named by 011's writers
  ID = 8
 }

 /// <summary>
 /// SensorTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SensorTableColumns"/>
 public enum SensorTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  CustomSortOrder=5,
  IRControlGroupID=6,
  ModelInfoID=7,
  RefSensorConnection=8,
  SensorNumber=9,
  /// <summary>
  /// Name is at 10 in sensor rows, after CustomSortOrder, IRControlGroupID, ModelInfoID,
  /// RefSensorConnection and SensorNumber. The sensor row and the sensor group row therefore keep
  /// their names at different indices, 10 against 5.
  /// </summary>
  Name=10,
  SerialNumber=11,
  SerialNumberState=12,
  RefAreaObjectID=13,
  UseRecessedMountingBracket=14,
  UseLensMaskingKit=15,
  PowerSupplyOutputAssignedToID=16,
  BACnetID=17,
  AssociatedTemplateID=18,
  /// <summary>
  /// ColorInfo at 19 is the last of 20 sensor columns.
  /// </summary>
  ColorInfo=19,
 }

 /// <summary>
 /// SequenceGoToParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SequenceGoToParameterTableColumns"/>
 public enum SequenceGoToParameterTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// StepNum at 1 and Delay at 2 follow the ObjectID key, and no other prefix column is present.
  /// </summary>
  StepNum=1,
  Delay=2,
 }

 /// <summary>
 /// SequenceParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SequenceParameterTableColumns"/>
 public enum SequenceParameterTableColumns
 {
  /// <summary>
  /// This is the smallest parameter layout: ObjectID at 0 and Delay at 1, two fields in all.
  /// </summary>
  ObjectID=0,
  Delay=1,
 }

 /// <summary>
 /// SequenceStepTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SequenceStepTableColumns"/>
 public enum SequenceStepTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  /// <summary>
  /// StepNumber at 6 and StepPresetId at 7 follow Name. NextStepTime at 8 and NextStepAction at 9
  /// are adjacent, and AssociatedProgrammingModelID ends the row at 11.
  /// </summary>
  StepNumber=6,
  StepPresetId=7,
  NextStepTime=8,
  NextStepAction=9,
  LedState=10,
  AssociatedProgrammingModelID=11,
  // named by 011's writers
  StepPreset = 12
 }

 /// <summary>
 /// SequenceTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SequenceTableColumns"/>
 public enum SequenceTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// IntegrationID at 5 comes before Name at 6. The shade group, switch leg, state variable, smart
  /// lamp base and timeclock enums use the same order.
  /// </summary>
  IntegrationID=5,
  Name=6,
  SequenceType=7,
  /// <summary>
  /// The terminate preset, lifetime, loop count and termination condition take 8 to 11, and
  /// UseAutoTrackingForSequence is last at 12, for 13 fields.
  /// </summary>
  SequenceTerminatePresetId=8,
  SequenceLifetime=9,
  SequenceNumberOfLoops=10,
  SequenceTerminationCondition=11,
  UseAutoTrackingForSequence=12,
  // named by 011's writers
  SequenceTerminatePreset = 13
 }

 /// <summary>
 /// SetActiveSliderParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SetActiveSliderParameterTableColumns"/>
 public enum SetActiveSliderParameterTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// Delay is the last field at 3, after SliderCsdID at 1 and Fade at 2.
  /// </summary>
  SliderCsdID=1,
  Fade=2,
  Delay=3,
 }

 /// <summary>
 /// SetHyperionModeParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SetHyperionModeParameterTableColumns"/>
 public enum SetHyperionModeParameterTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// HyperionMode at 1 and Delay at 2 follow the ObjectID key.
  /// </summary>
  HyperionMode=1,
  Delay=2,
 }

 /// <summary>
 /// SetTimeclockStateParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SetTimeclockStateParameterTableColumns"/>
 public enum SetTimeclockStateParameterTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// Delay comes before State here, Delay at 1 and State at 2. This is the reverse of the
  /// value-then-Delay order in the slider and mode parameter enums.
  /// </summary>
  Delay=1,
  State=2,
 }

 /// <summary>
 /// ShadeFixtureTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ShadeFixtureTableColumns"/>
 public enum ShadeFixtureTableColumns
 {
  /// <summary>
  /// This enum lists no ObjectID or prefix columns, so JogTypeDistance takes index 0 and the 19
  /// columns run to SidechannelsProcessor at 18. Reading these rows with the common-prefix indices
  /// would misread every field.
  /// </summary>
  JogTypeDistance=0,
  ShadeType=1,
  FabricType=2,
  TubeRadius=3,
  FabricThickness=4,
  DefaultSpeed=5,
  CurrentSpeed=6,
  Size=7,
  ShadeJogTime=8,
  JogDistance=9,
  ShadeCommunicationType=10,
  WindowheightProcessor=11,
  WindowwidthProcessor=12,
  DrivetypeProcessor=13,
  MountType=14,
  WindowcountProcessor=15,
  OtherShadeDetails=16,
  ToptreatmentProcessor=17,
  SidechannelsProcessor=18,
 }

 /// <summary>
 /// ShadeGroupButtonGroupTemplateTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ShadeGroupButtonGroupTemplateTableColumns"/>
 public enum ShadeGroupButtonGroupTemplateTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// Name at 5 and TemplateButtonGroupInfoID at 6 are followed by ShadeGroupsToControl at 7, which
  /// ends the row. The zone template enum near the end has the same shape, with ZonesToControl at
  /// 7.
  /// </summary>
  Name=5,
  TemplateButtonGroupInfoID=6,
  ShadeGroupsToControl=7,
 }

 /// <summary>
 /// ShadeGroupSensorAssociationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns"/>
 public enum ShadeGroupSensorAssociationTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// AssignedSensorID at 5 and SensorBaseType at 6 end a seven-field row.
  /// </summary>
  AssignedSensorID=5,
  SensorBaseType=6,
 }

 /// <summary>
 /// ShadeGroupTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ShadeGroupTableColumns"/>
 public enum ShadeGroupTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  Name=6,
  ShadeGroupNumber=7,
  ShadeTypeGui=8,
  ControlTypeID=9,
  FabricTypeGui=10,
  /// <summary>
  /// This enum spells the member BacNetID, while the sensor enums use BACnetID and the timeclock
  /// event enum BacnetID, so each enum's own spelling must be used.
  /// </summary>
  BacNetID=11,
  RefHyperionWindowType=12,
  HyperionVisorLevel=13,
  /// <summary>
  /// Settings references and their override flags alternate from 14: RefHyperionShadowSettingsID at
  /// 14 with its flag at 15, then RefBrightnessSettingsID at 16 with its flag at 17.
  /// </summary>
  RefHyperionShadowSettingsID=14,
  IsHyperionShadowSensorOverrideEnabled=15,
  RefBrightnessSettingsID=16,
  IsHyperionBrightnessSensorOverrideEnabled=17,
  ShadeGroupAttributes=18,
  HyperionEveningScene=19,
  RefIndirectBrightnessSettingsID=20,
  RefHoldVisorSettingsID=21,
  IsHoldVisorSettingsEnabled=22,
  /// <summary>
  /// MyProjectsGUID is at 23 here but at 5 in the switch-leg shade enum, so the same column name
  /// has a different index in each table. ExtendedObjectID follows at 24, giving 25 fields.
  /// </summary>
  MyProjectsGUID=23,
  ExtendedObjectID=24,
  // named by 011's writers
  AssociatedHyperionWindowType = 25,
  AssociatedHyperionShadowSettingsID = 26,
  AssociatedBrightnessSettingsID = 27,
  AssociatedIndirectBrightnessSettingsID = 28,
  AssociatedHoldVisorSettingsID = 29,
  Xid = 30
 }

 /// <summary>
 /// ShadeSwitchLegTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ShadeSwitchLegTableColumns"/>
 public enum ShadeSwitchLegTableColumns
 {
  /// <summary>
  /// This layout starts at ShadeType with index 0 and no ObjectID. FacadeID at 6 is last, for seven
  /// fields in all.
  /// </summary>
  ShadeType=0,
  Fabric=1,
  RefPointToClosedLimitDistance=2,
  RefPointToCalibrationPointDistance=3,
  RefPointToOpenLimitDistance=4,
  MyProjectsGUID=5,
  FacadeID=6,
  // named by 011's writers
  HOME_LIFT_POSITION = 7
 }

 /// <summary>
 /// ShadeZoneTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ShadeZoneTableColumns"/>
 public enum ShadeZoneTableColumns
 {
  /// <summary>
  /// This is a single column at 0; the enum records no other field of this table.
  /// </summary>
  RefShadeGroupID=0,
  // named by 011's writers
  AssignedShadeGroupID = 1
 }

 /// <summary>
 /// SimpleConditionalProgrammingModelTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns"/>
 public enum SimpleConditionalProgrammingModelTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// LedLogic through ReferencePresetForLed at 5 to 9 have the same indices in this enum and the
  /// next two programming-model enums, so one index set reads them in all three. The later columns
  /// differ per model.
  /// </summary>
  LedLogic=5,
  UseReverseLedLogic=6,
  Note=7,
  LightingControlType=8,
  ReferencePresetForLed=9,
  RefStateVariable=10,
  /// <summary>
  /// NoLastButtonPressRaiseLower is at 11 here but at 17 in the single-action enum.
  /// ExtendedObjectID is last at 12.
  /// </summary>
  NoLastButtonPressRaiseLower=11,
  ExtendedObjectID=12,
  // named by 011's writers
  Notes = 13,
  Xid = 14
 }

 /// <summary>
 /// SingleActionProgrammingModelTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns"/>
 public enum SingleActionProgrammingModelTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  LedLogic=5,
  UseReverseLedLogic=6,
  Note=7,
  LightingControlType=8,
  ReferencePresetForLed=9,
  /// <summary>
  /// AllowDoubleTap, HeldButtonAction and HoldTime take 10 to 12, and StopQedShadesIfMoving is at
  /// 13. The three preset references, RefPresetID, RefDoubleTapPresetID and RefHoldPresetID, follow
  /// at 14 to 16.
  /// </summary>
  AllowDoubleTap=10,
  HeldButtonAction=11,
  HoldTime=12,
  StopQedShadesIfMoving=13,
  RefPresetID=14,
  RefDoubleTapPresetID=15,
  RefHoldPresetID=16,
  NoLastButtonPressRaiseLower=17,
  ExtendedObjectID=18,
  // named by 011's writers
  Notes = 19,
  Xid = 20
 }

 /// <summary>
 /// SingleSceneRaiseLowerProgrammingModelTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns"/>
 public enum SingleSceneRaiseLowerProgrammingModelTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  LedLogic=5,
  UseReverseLedLogic=6,
  Note=7,
  LightingControlType=8,
  ReferencePresetForLed=9,
  /// <summary>
  /// The model's own columns run from Jog at 10 to RaiseLowerDirection at 16. RefPresetID follows
  /// at 17 and ExtendedObjectID at 18, for 19 fields in all.
  /// </summary>
  Jog=10,
  JogToLatch=11,
  RaiseFromProgrammedOff=12,
  UseActiveScene=13,
  LowerToLowEnd=14,
  RaiseFromOff=15,
  RaiseLowerDirection=16,
  RefPresetID=17,
  ExtendedObjectID=18,
  // named by 011's writers
  Notes = 19,
  Xid = 20
 }

 /// <summary>
 /// SliderCsdTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SliderCsdTableColumns"/>
 public enum SliderCsdTableColumns
 {
  /// <summary>
  /// Only MasterSliderID, at index 0, is listed for this table.
  /// </summary>
  MasterSliderID=0,
 }

 /// <summary>
 /// SliderZoneControllerUiTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SliderZoneControllerUiTableColumns"/>
 public enum SliderZoneControllerUiTableColumns
 {
  /// <summary>
  /// SliderLowEndType is the only listed column, at 0.
  /// </summary>
  SliderLowEndType=0,
 }

 /// <summary>
 /// SmartLampBaseTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SmartLampBaseTableColumns"/>
 public enum SmartLampBaseTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  Name=6,
  ModelInfoID=7,
  /// <summary>
  /// The row has 27 fields, ending with ExtendedObjectID at 26. SerialNumber at 8 and
  /// SerialNumberState at 14 are not adjacent here, unlike the sensor row, where they sit at 11 and
  /// 12.
  /// </summary>
  SerialNumber=8,
  ProgrammingID=9,
  System=10,
  ProcessorNumberOnSystem=11,
  LinkNumberOnProc=12,
  RfDeviceSlot=13,
  SerialNumberState=14,
  HardwareRevision=15,
  ModelIsLocked=16,
  CommunicationsMasterDeviceID=17,
  CommunicationsMasterDeviceType=18,
  NumComponents=19,
  DeviceType=20,
  DeviceClass=21,
  ManualProgrammed=22,
  BACnetID=23,
  Notes=24,
  FormFactor=25,
  ExtendedObjectID=26,
  // named by 011's writers
  IsManualProgrammed = 27,
  Xid = 28
 }

 /// <summary>
 /// SpaceTypeAreaAssociationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SpaceTypeAreaAssociationTableColumns"/>
 public enum SpaceTypeAreaAssociationTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  AreaAssignedToID=5,
 }

 /// <summary>
 /// SpaceTypeTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SpaceTypeTableColumns"/>
 public enum SpaceTypeTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  /// <summary>
  /// The colour is stored as four separate columns: Transparency at 6, then Red, Green and Blue at
  /// 7 to 9. A reader assembling the colour takes indices 6, 7, 8 and 9 in that order.
  /// </summary>
  Transparency=6,
  Red=7,
  Green=8,
  Blue=9,
 }

 /// <summary>
 /// SpeakerTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SpeakerTableColumns"/>
 public enum SpeakerTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  /// <summary>
  /// SpeakerSetting follows the device-component triple at 8, for nine fields.
  /// </summary>
  SpeakerSetting=8,
 }

 /// <summary>
 /// StateTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StateTableColumns"/>
 public enum StateTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// The state row is the plain prefix plus Name at 5, six fields in all.
  /// </summary>
  Name=5,
 }

 /// <summary>
 /// StateVariableTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StateVariableTableColumns"/>
 public enum StateVariableTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  Name=6,
  /// <summary>
  /// Type at 7 and BacNetID at 8 follow Name. DefaultStateID at 9 and VariableContext at 10 end the
  /// row.
  /// </summary>
  Type=7,
  BacNetID=8,
  DefaultStateID=9,
  VariableContext=10,
 }

 /// <summary>
 /// StringConversionEventDataLookUpTableTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StringConversionEventDataLookUpTableTableColumns"/>
 public enum StringConversionEventDataLookUpTableTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// ExtendedObjectID sits at 1 here, ahead of ParentID, so every prefix column is one position
  /// later than usual: ParentID at 2, Etag at 4, SortOrder at 5 and Name at 6. Using the
  /// common-prefix indices on this table reads the neighbouring field.
  /// </summary>
  ExtendedObjectID=1,
  ParentID=2,
  ParentType=3,
  Etag=4,
  SortOrder=5,
  Name=6,
 }

 /// <summary>
 /// StringConversionEventDataLookUpTableThirdPartyDataTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StringConversionEventDataLookUpTableThirdPartyDataTableColumns"/>
 public enum StringConversionEventDataLookUpTableThirdPartyDataTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// Each pair row holds EventData at 1 and ThirdPartyString at 2 after the ObjectID key.
  /// </summary>
  EventData=1,
  ThirdPartyString=2,
 }

 /// <summary>
 /// StringConversionLookupTableTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StringConversionLookupTableTableColumns"/>
 public enum StringConversionLookupTableTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  CaseSensitive=6,
  /// <summary>
  /// NumberOfPairs at 7 follows CaseSensitive at 6. The plain string conversion enum below has the
  /// same first seven columns but not this one.
  /// </summary>
  NumberOfPairs=7,
 }

 /// <summary>
 /// StringConversionLookupTableThirdPartyStringDataTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StringConversionLookupTableThirdPartyStringDataTableColumns"/>
 public enum StringConversionLookupTableThirdPartyStringDataTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// Direction at 1, RefValue at 2 and ThirdPartyString at 3 follow the key. ThirdPartyString is at
  /// 3 here but at 2 in the event-data pair enum.
  /// </summary>
  Direction=1,
  RefValue=2,
  ThirdPartyString=3,
 }

 /// <summary>
 /// StringConversionTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.StringConversionTableColumns"/>
 public enum StringConversionTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  CaseSensitive=6,
 }

 /// <summary>
 /// SwitchLegControllerTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SwitchLegControllerTableColumns"/>
 public enum SwitchLegControllerTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  /// <summary>
  /// The controller's own columns run from OutputNumber at 8 to DaylightingDesignType at 16, and
  /// ExtendedObjectID is last at 17.
  /// </summary>
  OutputNumber=8,
  RaiseLowerConfiguration=9,
  AccessoryControlType=10,
  IsSpare=11,
  PowerBoosterModelInfoID=12,
  PowerBoosterChainCount=13,
  IsInvalidLoadInterfaceSolution=14,
  DimmingCurveType=15,
  DaylightingDesignType=16,
  ExtendedObjectID=17,
  // named by 011's writers
  Tap = 18,
  POWER_CONSUMPTION = 19,
  MaximumSwitchLegScene = 20,
  Xid = 21
 }

 /// <summary>
 /// SwitchLegTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SwitchLegTableColumns"/>
 public enum SwitchLegTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  Name=6,
  RefZoneID=7,
  OutputNumberOnLink=8,
  ControllerId=9,
  RefGainGroupID=10,
  /// <summary>
  /// Level settings are not kept in one block. AbsoluteMaximumLevel and AbsoluteMinimumLevel are at
  /// 11 and 12, HighEnd at 15, LowEnd at 18, ManualOverrideLevel at 19, and EmergencyLevel and
  /// NightlightLevel at 22 and 23, so each must be read by its own member.
  /// </summary>
  AbsoluteMaximumLevel=11,
  AbsoluteMinimumLevel=12,
  BurnInTime=13,
  ElectronicBypassLevel=14,
  HighEnd=15,
  InrushDelay=16,
  LampRunHoursThreshold=17,
  LowEnd=18,
  ManualOverrideLevel=19,
  IsNightLight=20,
  EmergencyModeType=21,
  EmergencyLevel=22,
  NightlightLevel=23,
  LoadType=24,
  ProcLoadType=25,
  ControllableOutputNumber=26,
  Feed=27,
  AFCI=28,
  BallastInterfaceID=29,
  LifeExpectancy=30,
  EndOfLifeWarningTime=31,
  IsTuningSettingsSupported=32,
  /// <summary>
  /// ExtendedObjectID at 33 is last, which makes the switch leg row the widest in this file at 34
  /// fields.
  /// </summary>
  ExtendedObjectID=33,
  // named by 011's writers
  AssociatedZoneId = 34,
  GainGroupAssignedToID = 35,
  ProcessorLoadType = 36,
  Xid = 37
 }

 /// <summary>
 /// SystemTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SystemTableColumns"/>
 public enum SystemTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  /// <summary>
  /// Network settings follow Name: MulticastAddress, DefaultGateway and SubnetMask take 6 to 8,
  /// TcpAddress and TcpPort take 11 and 12, and the two DNS addresses take 13 and 14.
  /// </summary>
  MulticastAddress=6,
  DefaultGateway=7,
  SubnetMask=8,
  GatewayProcessorID=9,
  AutoAssignDevices=10,
  TcpAddress=11,
  TcpPort=12,
  PreferredDNSAddress=13,
  AlternateDNSAddress=14,
  TcpPrivateIPOnly=15,
  BacNetID=16,
 }

 /// <summary>
 /// SystemUserTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SystemUserTableColumns"/>
 public enum SystemUserTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// LoginId is at 5, Passphrase at 6 and Role at 7. PassphraseSalt at 8 and PassphraseSecurityAlg
  /// at 9 follow Role rather than sitting next to Passphrase.
  /// </summary>
  LoginId=5,
  Passphrase=6,
  Role=7,
  PassphraseSalt=8,
  PassphraseSecurityAlg=9,
  // named by 011's writers
  Password = 10,
  Sha256UserPasswordSalt = 11
 }

 /// <summary>
 /// TableDefaultsTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TableDefaultColumns"/>
 public enum TableDefaultColumns
 {
  /// <summary>
  /// Only the first three prefix columns are listed, ObjectID, ParentID and ParentType at 0 to 2.
  /// The enum is named TableDefaultColumns, without the TableColumns ending the others use.
  /// </summary>
  ObjectID=0,
  ParentID=1,
  ParentType=2,
 }

 /// <summary>
 /// TimeClockAssignableObjectAssociationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TimeClockAssignableObjectAssociationTableColumns"/>
 public enum TimeClockAssignableObjectAssociationTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// AssignableObjectAssignedToID at 5, ControlType at 6, AssignableObjectType at 7 and
  /// AssignmentCommandGroup at 8 give a nine-field row.
  /// </summary>
  AssignableObjectAssignedToID=5,
  ControlType=6,
  AssignableObjectType=7,
  AssignmentCommandGroup=8,
  // named by 011's writers
  AssignableObjectId = 9
 }

 /// <summary>
 /// TimeClockEventModeAssociationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TimeClockEventModeAssociationTableColumns"/>
 public enum TimeClockEventModeAssociationTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// RefTimeclockModeObject at 5 and RandomTime at 6 end a seven-field row.
  /// </summary>
  RefTimeclockModeObject=5,
  RandomTime=6,
  // named by 011's writers
  TimeClockModeId = 7,
  RandomizedMinutes = 8
 }

 /// <summary>
 /// TimeClockEventTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TimeClockEventTableColumns"/>
 public enum TimeClockEventTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  /// <summary>
  /// Offset at 6 comes before Time at 7. ProgrammingModelRefID at 8, DoesEventUseSchedule at 9,
  /// BacnetID at 10 and Guid at 11 follow.
  /// </summary>
  Offset=6,
  Time=7,
  ProgrammingModelRefID=8,
  DoesEventUseSchedule=9,
  BacnetID=10,
  Guid=11,
  // named by 011's writers
  TimeOfDay = 12,
  ProgrammingModelId = 13
 }

 /// <summary>
 /// TimeClockModeTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TimeClockModeTableColumns"/>
 public enum TimeClockModeTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  /// <summary>
  /// DefaultRandomMinutes at 6, ModeType at 7, RefPresetID at 8 and CatchUpModeEnable at 9 follow
  /// Name.
  /// </summary>
  DefaultRandomMinutes=6,
  ModeType=7,
  RefPresetID=8,
  CatchUpModeEnable=9,
  // named by 011's writers
  RandomizedMinutes = 10,
  TimeClockModeType = 11,
  PresetIdForProcessor = 12,
  IsCatchUpMode = 13
 }

 /// <summary>
 /// TimeClockTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TimeClockTableColumns"/>
 public enum TimeClockTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  Name=6,
  DayStartTime=7,
  CatchupOnPowerup=8,
  UseAdvancedDefaultSchedule=9,
  BacNetID=10,
  DefaultModeID=11,
  IsSystemTimeclock=12,
  TimeClockType=13,
  /// <summary>
  /// Guid is at 14 here but at 11 in the event enum. DefaultInitialState closes the row at 15, for
  /// 16 fields.
  /// </summary>
  Guid=14,
  DefaultInitialState=15,
  // named by 011's writers
  DefaultTimeClockModeId = 16,
  DefaultModeStatus = 17
 }

 /// <summary>
 /// TimeClockVerificationTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TimeClockVerificationTableColumns"/>
 public enum TimeClockVerificationTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// TimeclockID at 5, SensorID at 6 and SensorThresholdLevel at 7 end an eight-field row.
  /// </summary>
  TimeclockID=5,
  SensorID=6,
  SensorThresholdLevel=7,
 }

 /// <summary>
 /// UniversalLedChannelConfigTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.UniversalLedChannelConfigTableColumns"/>
 public enum UniversalLedChannelConfigTableColumns
 {
  /// <summary>
  /// No ObjectID is listed, so EmitterChannelConfigID is the first field at 0. CIE1931X and
  /// CIE1931Y sit together at 2 and 3, and LedSortOrder at 5 is a separate column from any
  /// SortOrder.
  /// </summary>
  EmitterChannelConfigID=0,
  CCT=1,
  CIE1931X=2,
  CIE1931Y=3,
  Brightness=4,
  LedSortOrder=5,
 }

 /// <summary>
 /// UnoccupiedLevelParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.UnoccupiedLevelParameterTableColumns"/>
 public enum UnoccupiedLevelParameterTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// Intensity at 1 and Delay at 2 follow the key.
  /// </summary>
  Intensity=1,
  Delay=2,
 }

 /// <summary>
 /// UpdateHvacDataParameterTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.UpdateHvacDataParameterTableColumns"/>
 public enum UpdateHvacDataParameterTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// Ten values follow the ObjectID key in one run, HeatSetPoint at 1 through PowerLossState at 10,
  /// so the row has 11 fields.
  /// </summary>
  HeatSetPoint=1,
  CoolSetPoint=2,
  OperatingMode=3,
  FanMode=4,
  EcoMode=5,
  ScheduleStatus=6,
  EmergencyState=7,
  RestoreState=8,
  LockState=9,
  PowerLossState=10,
 }

 /// <summary>
 /// VenetianFixtureTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.VenetianFixtureTableColumns"/>
 public enum VenetianFixtureTableColumns
 {
  /// <summary>
  /// Four tilt columns take 0 to 3, with no key column listed before them.
  /// </summary>
  TiltSize=0,
  TiltSpeed=1,
  TiltJogTime=2,
  TiltJogDistance=3,
 }

 /// <summary>
 /// VersionInfoTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.VersionInfoTableColumns"/>
 public enum VersionInfoTableColumns
 {
  /// <summary>
  /// Version rows are keyed by VersionInfoID at 0, with no common prefix. PreviousVersionInfoID at
  /// 2 and PreviousVersion at 3 sit between Version at 1 and Author at 4, and Description and
  /// ConversionDate follow at 5 and 6.
  /// </summary>
  VersionInfoID=0,
  Version=1,
  PreviousVersionInfoID=2,
  PreviousVersion=3,
  Author=4,
  Description=5,
  ConversionDate=6,
 }

 /// <summary>
 /// WarmDimCurveTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.WarmDimCurveTableColumns"/>
 public enum WarmDimCurveTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// WarmDimCurveID at 5 is a column of its own, apart from ObjectID at 0. Name at 6, Immutable at
  /// 7, IntensityFadeDomainID at 8 and ExtendedObjectID at 9 follow.
  /// </summary>
  WarmDimCurveID=5,
  Name=6,
  Immutable=7,
  IntensityFadeDomainID=8,
  ExtendedObjectID=9,
  // named by 011's writers
  DimCurveId = 10,
  Xid = 11
 }

 /// <summary>
 /// WeeklyEventScheduleTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.WeeklyEventScheduleTableColumns"/>
 public enum WeeklyEventScheduleTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  /// <summary>
  /// Start and end dates use the same month, day, year order as the schedule enum, at 5 to 7 and 8
  /// to 10, with DaysOfWeek last at 11.
  /// </summary>
  StartMonth=5,
  StartDayOfMonth=6,
  StartYear=7,
  EndMonth=8,
  EndDayOfMonth=9,
  EndYear=10,
  DaysOfWeek=11,
 }

 /// <summary>
 /// XYSpline11KnotDimCurveTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.XYSpline11KnotDimCurveTableColumns"/>
 public enum XYSpline11KnotDimCurveTableColumns
 {
  ObjectID=0,
  /// <summary>
  /// The 11 knots, Knot0 to Knot10, take indices 1 to 11, so knot k is at k + 1; Knot10 is at 11.
  /// </summary>
  Knot0=1,
  Knot1=2,
  Knot2=3,
  Knot3=4,
  Knot4=5,
  Knot5=6,
  Knot6=7,
  Knot7=8,
  Knot8=9,
  Knot9=10,
  Knot10=11,
  /// <summary>
  /// The eight X coefficients follow the knots, with coefficient i at 12 + i, so X_Coefficient7 is
  /// at 19.
  /// </summary>
  X_Coefficient0=12,
  X_Coefficient1=13,
  X_Coefficient2=14,
  X_Coefficient3=15,
  X_Coefficient4=16,
  X_Coefficient5=17,
  X_Coefficient6=18,
  X_Coefficient7=19,
  /// <summary>
  /// The eight Y coefficients follow at 20 + i, ending with Y_Coefficient7 at 27, for a 28-field
  /// row.
  /// </summary>
  Y_Coefficient0=20,
  Y_Coefficient1=21,
  Y_Coefficient2=22,
  Y_Coefficient3=23,
  Y_Coefficient4=24,
  Y_Coefficient5=25,
  Y_Coefficient6=26,
  Y_Coefficient7=27,
  // named by 011's writers
  Knot11 = 28,
  XYBXCoefficient1 = 29,
  XYBXCoefficient2 = 30,
  XYBXCoefficient3 = 31,
  XYBXCoefficient4 = 32,
  XYBXCoefficient5 = 33,
  XYBXCoefficient6 = 34,
  XYBXCoefficient7 = 35,
  XYBXCoefficient8 = 36,
  XYBYCoefficient1 = 37,
  XYBYCoefficient2 = 38,
  XYBYCoefficient3 = 39,
  XYBYCoefficient4 = 40,
  XYBYCoefficient5 = 41,
  XYBYCoefficient6 = 42,
  XYBYCoefficient7 = 43,
  XYBYCoefficient8 = 44
 }

 /// <summary>
 /// ZoneButtonGroupTemplateTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns"/>
 public enum ZoneButtonGroupTemplateTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  Name=5,
  TemplateButtonGroupInfoID=6,
  /// <summary>
  /// This enum has the same layout as the shade group template enum, with ZonesToControl at 7 in
  /// place of ShadeGroupsToControl.
  /// </summary>
  ZonesToControl=7,
  // named by 011's writers
  BUTTON_GROUP_TEMPLATE_INFO_ID = 8
 }

 /// <summary>
 /// ZoneControllerUserInterfaceTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ZoneControllerUserInterfaceTableColumns"/>
 public enum ZoneControllerUserInterfaceTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  ControlNumber=8,
  IsSpare=9,
  /// <summary>
  /// The local-button columns from 10 to 17 come as a preset level followed by fade value and type
  /// pairs: the double tap at 10 to 12 and the single press at 13 to 17. Each TimeOrRateValue
  /// column comes directly before its type column. The long fade to off keeps that pattern at 19
  /// and 20, after its prefade time at 18.
  /// </summary>
  LocalButtonDoubleTapPresetLevel=10,
  LocalButtonDoubleTapFadeTimeOrRateValue=11,
  LocalButtonDoubleTapFadeType=12,
  LocalButtonPresetLevel=13,
  LocalButtonPressFadeOffTimeOrRateValue=14,
  LocalButtonPressFadeOffType=15,
  LocalButtonPressFadeOnTimeOrRateValue=16,
  LocalButtonPressFadeOnType=17,
  LongFadeToOffPrefadeTime=18,
  LongFadeToOffTimeOrRateValue=19,
  LongFadeToOffFadeType=20,
  RaiseLowerRate=21,
  SaveAlways=22,
  RefZoneID=23,
  IsRemoteZone=24,
  RefSwitchLegController=25,
  ZoneOnIndicatorIntensity=26,
  ZoneOffIndicatorIntensity=27,
  /// <summary>
  /// ExtendedObjectID is not last here. It sits at 28 and LocalButtonControlEnabled follows at 29,
  /// so code that treats ExtendedObjectID as the final column would miss index 29.
  /// </summary>
  ExtendedObjectID=28,
  LocalButtonControlEnabled=29,
  // named by 011's writers
  LOCAL_BUTTON_DOUBLE_TAP_FADE_TIME_OR_RATE_VAULE = 30,
  LOCAL_BUTTON_PRESSED_PRESET_LEVEL = 31,
  LOCAL_BUTTON_PRESSED_FADE_OFF_TIME_OR_RATE_VALUE = 32,
  LOCAL_BUTTON_PRESSED_FADE_OFF_TYPE = 33,
  LOCAL_BUTTON_PRESSED_FADE_ON_TIME_OR_RATE_VALUE = 34,
  LOCAL_BUTTON_PRESSED_FADE_ON_TYPE = 35,
  REF_SWITCHLEG_CONTROLLER_ID = 36,
  XID = 37
 }

 /// <summary>
 /// ZoneTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ZoneTableColumns"/>
 public enum ZoneTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  IntegrationID=5,
  /// <summary>
  /// RaiseLowerConfiguration at 6 comes before Name at 7. ZoneNumber at 8 through IsZoneExposed at
  /// 15 follow, and ExtendedObjectID ends the row at 16.
  /// </summary>
  RaiseLowerConfiguration=6,
  Name=7,
  ZoneNumber=8,
  ControlType=9,
  ZoneMasterID=10,
  BacNetID=11,
  AddressOnLink=12,
  ZoneType=13,
  ZoneDesc=14,
  IsZoneExposed=15,
  ExtendedObjectID=16,
  // named by 011's writers
  XID = 17
 }

 /// <summary>
 /// ZoneTouchScreenUserInterfaceTable:Column Numbers
 /// </summary>
 /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ZoneTouchScreenUserInterfaceTableColumns"/>
 public enum ZoneTouchScreenUserInterfaceTableColumns
 {
  ObjectID=0,
  ParentID=1,
  ParentType=2,
  Etag=3,
  SortOrder=4,
  DeviceComponentNumber=5,
  CommMasterComponentNumber=6,
  CommMasterDeviceID=7,
  /// <summary>
  /// After the device-component triple, Name at 8 and ZoneName at 11 are separate columns, with
  /// ZoneID at 9 between them. ZoneImage is last at 14.
  /// </summary>
  Name=8,
  ZoneID=9,
  PageIndex=10,
  ZoneName=11,
  TemplateID=12,
  ZoneType=13,
  ZoneImage=14,
 }
}
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TableColumnsEnum
{
  /// <summary>
  /// BaudRateLinkConfigurationTable:Column Numbers
  /// </summary>
  /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TableColumnsEnum.BaudRateLinkConfigurationTableColumns" />
  public enum BaudRateLinkConfigurationTableColumns
  {
    /// <summary>
    /// These members have no explicit values, so C# numbers them from 0 in declaration order.
    /// Inserting, removing or reordering a member shifts every later index.
    /// </summary>
    ObjectID,
    ParentID,
    ParentType,
    /// <summary>
    /// Without Etag and SortOrder, this table takes the device-component triple at 3 to 5, not at 5
    /// to 7 as in the enums above, and BaudRateTypeID is at 6.
    /// </summary>
    DeviceComponentNumber,
    CommMasterComponentNumber,
    CommMasterDeviceID,
    BaudRateTypeID,
    // named by 011's writers
    ClientDeviceId,
    BaudRateType
  }

  /// <summary>
  /// PresenceDetectionGroupTable:Column Numbers
  /// </summary>
  /// <seealso cref="Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TableColumnsEnum.PresenceDetectionGroupTableColumns" />
  public enum PresenceDetectionGroupTableColumns
  {
    /// <summary>
    /// The implicit values run ObjectID 0, ExtendedObjectID 1, ParentID 2, ParentType 3, ETag 4,
    /// SortOrder 5 and Name 6. This matches the shifted prefix of the string conversion event data
    /// enum.
    /// </summary>
    ObjectID,
    ExtendedObjectID,
    ParentID,
    ParentType,
    /// <summary>
    /// The member is spelled ETag in this enum, not Etag, so code written against the other enums
    /// must use this spelling.
    /// </summary>
    ETag,
    SortOrder,
    Name,
    /// <summary>
    /// The four timeout columns are InitialTimeoutSeconds at 7, DelayedVacantTimeoutSeconds at 8,
    /// GracePeriodTimeoutSeconds at 9 and FailsafeTimeoutSeconds at 10. PrimaryProcID is last at
    /// 11, for 12 fields.
    /// </summary>
    InitialTimeoutSeconds,
    DelayedVacantTimeoutSeconds,
    GracePeriodTimeoutSeconds,
    FailsafeTimeoutSeconds,
    PrimaryProcID,
    // named by 011's writers
    Xid,
    InitialVacancyTimeoutInSeconds,
    DelayedVacancyTimeoutInSeconds,
    GracePeriodTimeoutInSeconds
  }
}
