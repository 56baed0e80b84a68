/*
 * Holds the values of one staged zone controller user interface record as typed properties.
 * Instances come only from the factory in the same partial class, which sets them column by
 * column. Properties read with the NotNull reader methods are non-nullable: ObjectId, ParentId,
 * ParentType, IsSpare, SaveAlways and IsRemoteZone. Properties read with the plain methods are
 * nullable. ModificationType is fixed by that factory, and IsNewObject is derived from it. The
 * class exposes its parent link through the IStagedObject members GetParentId and ToString.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    /// <summary>
    /// Partial class for StagedZoneControllerUserInterface, containing auto-generatable properties.
    /// </summary>
    public partial class StagedZoneControllerUserInterface : IStagedObject
    {
        /// <summary>
        /// The constructor is private, so outside code cannot create an instance with unchecked
        /// values. Every instance goes through ValidateAndCreateStagedObject, which returns null
        /// instead of a partly read object. An instance can still carry references that failed
        /// their existence check, because those failures go only to the diagnostic collector.
        /// </summary>
        private StagedZoneControllerUserInterface()
        {
        }

        /// <summary>
        /// Property containing the ObjectId of the Zone Controller UserInterface staged object.
        /// </summary>
        public uint ObjectId {get; set;}

        /// <summary>
        /// Property containing the ExtendedObjectId of the Zone Controller UserInterface staged object.
        /// </summary>
        public string? ExtendedObjectId {get; set;}

        /// <summary>
        /// Property indicating whether the Zone Controller UserInterface staged object is a new object (to be inserted) during merge operation.
        /// </summary>
        public bool IsNewObject => ModificationType == EntityModificationType.Create;

         /// <summary>
         /// Property indicating the modification type of the Zone Controller UserInterface staged object.
         /// </summary>
         public EntityModificationType ModificationType {get; private set;}

         /// <summary>
         /// Property containing the ParentId of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint ParentId {get; set;}        
         
         /// <summary>
         /// Property containing the ParentType of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint ParentType {get; set;}        
         
         /// <summary>
         /// Property containing the CommMasterDeviceId of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? CommMasterDeviceId {get; set;}        
         
         /// <summary>
         /// Property containing the ZoneId of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? ZoneId {get; set;}        
         
         /// <summary>
         /// Property containing the SwitchLegControllerId of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? SwitchLegControllerId {get; set;}        
         
         /// <summary>
         /// Property containing the DeviceComponentNumber of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? DeviceComponentNumber {get; set;}        
         
         /// <summary>
         /// Property containing the CommMasterComponentNumber of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? CommMasterComponentNumber {get; set;}        
         
         /// <summary>
         /// Property containing the ControlNumber of the Zone Controller UserInterface staged object.
         /// </summary>
         public ushort? ControlNumber {get; set;}        
         
         /// <summary>
         /// Property containing the IsSpare of the Zone Controller UserInterface staged object.
         /// </summary>
         public bool IsSpare {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonDoubleTapPresetLevel of the Zone Controller UserInterface staged object.
         /// </summary>
         public byte? LocalButtonDoubleTapPresetLevel {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonDoubleTapFadeTimeOrRateValue of the Zone Controller UserInterface staged object.
         /// </summary>
         public ushort? LocalButtonDoubleTapFadeTimeOrRateValue {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonDoubleTapFadeType of the Zone Controller UserInterface staged object.
         /// </summary>
         public FadeType? LocalButtonDoubleTapFadeType {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonPresetLevel of the Zone Controller UserInterface staged object.
         /// </summary>
         public byte? LocalButtonPresetLevel {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonPressFadeOffTimeOrRateValue of the Zone Controller UserInterface staged object.
         /// </summary>
         public ushort? LocalButtonPressFadeOffTimeOrRateValue {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonPressFadeOffType of the Zone Controller UserInterface staged object.
         /// </summary>
         public FadeType? LocalButtonPressFadeOffType {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonPressFadeOnTimeOrRateValue of the Zone Controller UserInterface staged object.
         /// </summary>
         public ushort? LocalButtonPressFadeOnTimeOrRateValue {get; set;}        
         
         /// <summary>
         /// Property containing the LocalButtonPressFadeOnType of the Zone Controller UserInterface staged object.
         /// </summary>
         public FadeType? LocalButtonPressFadeOnType {get; set;}        
         
         /// <summary>
         /// Property containing the LongFadeToOffPrefadeTime of the Zone Controller UserInterface staged object.
         /// </summary>
         public byte? LongFadeToOffPrefadeTime {get; set;}        
         
         /// <summary>
         /// Property containing the LongFadeToOffTimeOrRateValue of the Zone Controller UserInterface staged object.
         /// </summary>
         public ushort? LongFadeToOffTimeOrRateValue {get; set;}        
         
         /// <summary>
         /// Property containing the LongFadeToOffFadeType of the Zone Controller UserInterface staged object.
         /// </summary>
         public FadeType? LongFadeToOffFadeType {get; set;}        
         
         /// <summary>
         /// Property containing the RaiseLowerRate of the Zone Controller UserInterface staged object.
         /// </summary>
         public ushort? RaiseLowerRate {get; set;}        
         
         /// <summary>
         /// Property containing the SaveAlways of the Zone Controller UserInterface staged object.
         /// </summary>
         public bool SaveAlways {get; set;}        
         
         /// <summary>
         /// Property containing the IsRemoteZone of the Zone Controller UserInterface staged object.
         /// </summary>
         public bool IsRemoteZone {get; set;}        
         
         /// <summary>
         /// Property containing the ZoneOnIndicatorIntensity of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? ZoneOnIndicatorIntensity {get; set;}        
         
         /// <summary>
         /// Property containing the ZoneOffIndicatorIntensity of the Zone Controller UserInterface staged object.
         /// </summary>
         public uint? ZoneOffIndicatorIntensity {get; set;}        
         
 
         /// <summary>
         /// Widens the non-nullable ParentId to uint? to fit the shared signature, so this method
         /// never returns null. The factory reports a ParentId of 0 as an invalid relationship, but
         /// an instance can still hold 0 if every column read succeeded.
         /// </summary>
         public uint? GetParentId()
         {
             return ParentId;
         }
         
         /// <summary>
         /// Shows only the identity and parent fields, not the extended id or settings. Example:
         /// ObjectId 40, ParentId 7 and ParentType 3 give "StagedObject Id: 40, StagedObject
         /// ParentId: 7, StagedObject ParentType: 3".
         /// </summary>
         public override string ToString()
         {
             return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
         }
         
         
    }
}
