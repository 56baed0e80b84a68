/*
 * Builds one StagedButton from the staged "button" record with the given id, copying each column
 * into a typed property and collecting every failed read as a line of text.
 * ValidateAndCreateStagedObject is the only way to get an instance, because the constructor is
 * private. It opens one reader for the record and reads the fields in a fixed order. The parent,
 * comm master device, button group and programming model ids are checked by opening a reader on
 * each candidate table and testing whether a row comes back. Broken links and names that fail
 * IsValidNameAsPerADR go to the diagnostic collector and leave the object intact, while any failed
 * read makes the method return null along with the collected message.
 */
using System.Linq;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedEnums;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    /// <summary>
    /// Every property setter is public, but a fully read and checked instance comes only from
    /// ValidateAndCreateStagedObject.
    /// </summary>
    public class StagedButton : IStagedObject
    {
        // Hiding the default constructor forcing change requests to go via ValidateAndCreateStagedObject.
        private StagedButton() { }

        /// <summary>
        /// Copied from the record's "objectid" column, not from the objectId argument, so the two
        /// could differ if the record held another value.
        /// </summary>
        public uint ObjectId { get; set; }
        public string ExtendedObjectId { get; set; }

        /// <summary>
        /// Derived on each call from ModificationType, which is fixed when the object is created.
        /// </summary>
        public bool IsNewObject => ModificationType == EntityModificationType.Create;
        /// <summary>
        /// Set only in the object initializer inside ValidateAndCreateStagedObject, to the
        /// modificationType passed by the caller.
        /// </summary>
        public EntityModificationType ModificationType { get; private set; }


        /// <summary>
        /// Must name an existing control station device. A value of 0 or a missing device adds a
        /// non-recoverable relationship error to the collector but does not discard the object.
        /// </summary>
        public uint ParentId { get; set; }
        /// <summary>
        /// Read and stored as is, with no check against ParentId or any table.
        /// </summary>
        public uint ParentType { get; set; }

        ///<summary>
        ///CommMaster Device that can receive a packet. Instead of modeling entire Packet as an IDO, we will model this to maintain consistency with legacy.
        ///</summary>
        public uint? CommMasterDeviceId { get; set; }
        /// <summary>
        /// Null or 0 means no link and skips the existence check. Any other value must be found in
        /// the "buttongroup" table.
        /// </summary>
        public uint? ButtonGroupId { get; set; }
        /// <summary>
        /// Null or 0 skips the check. Any other value must match a row in one of seven programming
        /// model tables.
        /// </summary>
        public uint? ProgrammingModelId { get; set; }
        /// <summary>
        /// Read as a 16-bit value for buttons, while StagedButtonController stores its component
        /// numbers as uint.
        /// </summary>
        public ushort? DeviceComponentNumber { get; set; }
        public ushort? CommMasterComponentNumber { get; set; }
        /// <summary>
        /// A name that fails the naming check is still stored; only a warning is recorded.
        /// </summary>
        public string Name { get; set; }
        public byte? BacklightLevel { get; set; }
        /// <summary>
        /// Read from its own column. Nothing here derives LeapButtonNumber from it or checks that
        /// the two agree.
        /// </summary>
        public uint ButtonNumber { get; set; }
        public ButtonType? ButtonType { get; set; }
        public ContactClosureNormalStateType? ContactClosureInputNormalState { get; set; }
        /// <summary>
        /// The twelve transmit flags come from non-null bool columns, so a null in any of them
        /// counts as a failed read and discards the whole object.
        /// </summary>
        public bool TransmitHoldSeven { get; set; }
        public bool TransmitHoldSix { get; set; }
        public bool TransmitHoldFive { get; set; }
        public bool TransmitHoldFour { get; set; }
        public bool TransmitHoldThree { get; set; }
        public bool TransmitHoldTwo { get; set; }
        public bool TransmitHoldOne { get; set; }
        public bool TransmitHoldZero { get; set; }
        public bool TransmitMultitap { get; set; }
        public bool TransmitHold { get; set; }
        public bool TransmitRelease { get; set; }
        public bool TransmitPress { get; set; }

        ///<summary>
        ///ButtonNumber used for LEAP - for assiichart, LEAP buttons are 1-based, Belridor buttons are 0-based
        ///</summary>
        public uint LeapButtonNumber { get; set; }

        /// <summary>
        /// Read from the non-null "buttoninfoid" column. It is not checked against any table.
        /// </summary>
        public uint ButtonInfoId { get; set; }


        /// <summary>
        /// ParentId is a non-null uint, so this never returns null. It can return 0 on an object
        /// that was kept even though its parent link failed the check.
        /// </summary>
        public uint? GetParentId()
        {
            return ParentId;
        }

        ///<summary>
        ///This method is for creating IStagedObjects from source/external changes - ie Changes to DigitalTracker / ToolsVersion
        ///It will be the only way to create valid IStagedObjects as we will hide the default constructor.
        ///</summary>
        public static (StagedButton?, string errorMessage) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
        {
            // Every failed read adds a line here. After all reads, a non-empty builder is the one
            // thing that turns the result into null.
            var objectErrorBuilder = new System.Text.StringBuilder();
            // The using declaration disposes this reader when the method returns. The readers
            // opened for the link checks are separate from it.
            using var dataReader = dataSource.GetStagedObjectDataReaderFor("button", objectId, diagnosticCollector);
            // A missing record is noted but the method does not return early. Every field read
            // below still runs against the reader and can add lines of its own.
            if (!dataReader.Read()) {
                objectErrorBuilder.AppendLine("Record not found for button object " + objectId);
            }
            // Filled in step by step as each column is read. Fields whose read failed keep their
            // default values until the end, where the object is dropped.
            var result = new StagedButton()
            {
                ModificationType = modificationType
            };

            // Read first because every later message quotes result.ObjectId. If this read fails,
            // those messages show 0 instead of the requested id.
            var objectIdResult = dataReader.GetNotNullUintValue("objectid");
            if (objectIdResult.Successful)
            {
                result.ObjectId = objectIdResult.Value;
            }
            else
            {
                // The message names the property, the id, the expected data type and the reader's
                // own error text.
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ObjectId)} for button object {result.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
            }

            var extendedObjectIdResult = dataReader.GetNotNullStringValue("extendedobjectid");
            if (extendedObjectIdResult.Successful)
            {
                result.ExtendedObjectId = extendedObjectIdResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ExtendedObjectId)} for button object {result.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
            }

            // The link check runs only when the read succeeds. A failed read just adds a message
            // line and never reaches the collector.
            var parentIdResult = dataReader.GetNotNullUintValue("parentid");
            if (parentIdResult.Successful)
            {
                result.ParentId = parentIdResult.Value;
                var parentId = result.ParentId;
                // A parent id of 0 is never valid. It goes straight to the else branch and records
                // a relationship error without any lookup.
                if (!(parentId == 0))
                {
                    var validReferenceFound = false;
                    // Any stops at the first table whose reader returns a row. With a single
                    // table, this is one lookup.
                    var referenceIdExists = new string[] {"controlstationdevice" }.Any(referenceType =>
                    {
                        var (refreader, refdiagnosticCollector) = (dataSource.GetStagedObjectDataReaderFor(referenceType, parentId, diagnosticCollector), diagnosticCollector);
                        using var refreaderScope = refreader;
                        var refResult = refreader.Read();
                        return refResult;
                    });
                    // validReferenceFound starts as false, so after this line it always equals
                    // referenceIdExists.
                    validReferenceFound = validReferenceFound || referenceIdExists;
                    if (!validReferenceFound)
                    {
                        // Relationship errors go to the shared collector, not to
                        // objectErrorBuilder, so the object is still returned.
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, parentId));
                    }
                }
                else
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, parentId));
                }

            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ParentId)} for button object {result.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
            }

            var parentTypeResult = dataReader.GetNotNullUintValue("parenttype");
            if (parentTypeResult.Successful)
            {
                result.ParentType = parentTypeResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ParentType)} for button object {result.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
            }

            // A nullable column. A successful read can give null, which is stored as is.
            var commMasterDeviceIdResult = dataReader.GetUintValue("commmasterdeviceid");
            if (commMasterDeviceIdResult.Successful)
            {
                result.CommMasterDeviceId = commMasterDeviceIdResult.Value;
                var commMasterDeviceId = result.CommMasterDeviceId;
                // The double negation runs the lookup only when the id has a value that is not 0.
                // For example, null or 0 skips it, while 17 opens a reader on
                // "controlstationdevice" for id 17.
                if (!(!commMasterDeviceId.HasValue || commMasterDeviceId == 0))
                {
                    var validReferenceFound = false;
                    var referenceIdExists = new string[] {"controlstationdevice" }.Any(referenceType =>
                    {
                        var (refreader, refdiagnosticCollector) = (dataSource.GetStagedObjectDataReaderFor(referenceType, commMasterDeviceId.Value, diagnosticCollector), diagnosticCollector);
                        using var refreaderScope = refreader;
                        var refResult = refreader.Read();
                        return refResult;
                    });
                    validReferenceFound = validReferenceFound || referenceIdExists;
                    if (!validReferenceFound)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, commMasterDeviceId));
                    }
                }

            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(CommMasterDeviceId)} for button object {result.ObjectId} with datatype uint32 : Error details : {commMasterDeviceIdResult.ErrorMessage} ");
            }

            // The column is "buttongroupref", but the value lands in ButtonGroupId.
            var buttonGroupIdResult = dataReader.GetUintValue("buttongroupref");
            if (buttonGroupIdResult.Successful)
            {
                result.ButtonGroupId = buttonGroupIdResult.Value;
                var buttonGroupId = result.ButtonGroupId;
                // Null or 0 counts as having no group and records no error.
                if (!(!buttonGroupId.HasValue || buttonGroupId == 0))
                {
                    var validReferenceFound = false;
                    var referenceIdExists = new string[] {"buttongroup" }.Any(referenceType =>
                    {
                        var (refreader, refdiagnosticCollector) = (dataSource.GetStagedObjectDataReaderFor(referenceType, buttonGroupId.Value, diagnosticCollector), diagnosticCollector);
                        using var refreaderScope = refreader;
                        var refResult = refreader.Read();
                        return refResult;
                    });
                    validReferenceFound = validReferenceFound || referenceIdExists;
                    if (!validReferenceFound)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, buttonGroupId));
                    }
                }

            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ButtonGroupId)} for button object {result.ObjectId} with datatype uint32 : Error details : {buttonGroupIdResult.ErrorMessage} ");
            }

            // The column is "programmingmodelref", but the value lands in ProgrammingModelId.
            var programmingModelIdResult = dataReader.GetUintValue("programmingmodelref");
            if (programmingModelIdResult.Successful)
            {
                result.ProgrammingModelId = programmingModelIdResult.Value;
                var programmingModelId = result.ProgrammingModelId;
                if (!(!programmingModelId.HasValue || programmingModelId == 0))
                {
                    var validReferenceFound = false;
                    // The tables are tried in this order until one has the id. For example, an id
                    // stored as a dual action model stops after the third lookup. An id found in
                    // none of them gives one relationship error.
                    var referenceIdExists = new string[] {"advancedconditionalprogrammingmodel","advancedtoggleprogrammingmodel","dualactionprogrammingmodel","masterraiselowerprogrammingmodel","simpleconditionalprogrammingmodel","singleactionprogrammingmodel","singlesceneraiselowerprogrammingmodel" }.Any(referenceType =>
                    {
                        var (refreader, refdiagnosticCollector) = (dataSource.GetStagedObjectDataReaderFor(referenceType, programmingModelId.Value, diagnosticCollector), diagnosticCollector);
                        using var refreaderScope = refreader;
                        var refResult = refreader.Read();
                        return refResult;
                    });
                    validReferenceFound = validReferenceFound || referenceIdExists;
                    if (!validReferenceFound)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(result.ObjectId, programmingModelId));
                    }
                }

            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ProgrammingModelId)} for button object {result.ObjectId} with datatype uint32 : Error details : {programmingModelIdResult.ErrorMessage} ");
            }

            // Nullable, so a successful read can leave the property null.
            var deviceComponentNumberResult = dataReader.GetUshortValue("devicecomponentnumber");
            if (deviceComponentNumberResult.Successful)
            {
                result.DeviceComponentNumber = deviceComponentNumberResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(DeviceComponentNumber)} for button object {result.ObjectId} with datatype uint16 : Error details : {deviceComponentNumberResult.ErrorMessage} ");
            }

            var commMasterComponentNumberResult = dataReader.GetUshortValue("commmastercomponentnumber");
            if (commMasterComponentNumberResult.Successful)
            {
                result.CommMasterComponentNumber = commMasterComponentNumberResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(CommMasterComponentNumber)} for button object {result.ObjectId} with datatype uint16 : Error details : {commMasterComponentNumberResult.ErrorMessage} ");
            }

            // Read with the nullable string reader, so a null name is not by itself a read
            // failure.
            var nameResult = dataReader.GetStringValue("name");
            if (nameResult.Successful)
            {
                var stringvalue = nameResult.Value;
                // The check only adds a warning. Unlike a failed read, it never makes the method
                // return null.
                if (!CodeGenValidatorUtils.IsValidNameAsPerADR(stringvalue))
                {
                    diagnosticCollector.AddWarning(new NameDoesNotConformToAdrWarning(result.ObjectId, stringvalue));
                }
                // Stores the same value that was checked above.
                result.Name = nameResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(Name)} for button object {result.ObjectId} with datatype name : Error details : {nameResult.ErrorMessage} ");
            }

            // Read as a byte, so the stored level is limited to 0 to 255 by its type.
            var backlightLevelResult = dataReader.GetByteValue("backlightlevel");
            if (backlightLevelResult.Successful)
            {
                result.BacklightLevel = backlightLevelResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(BacklightLevel)} for button object {result.ObjectId} with datatype uint8 : Error details : {backlightLevelResult.ErrorMessage} ");
            }

            // A required column. Unlike the component numbers, a null here is a failed read.
            var buttonNumberResult = dataReader.GetNotNullUintValue("buttonnumber");
            if (buttonNumberResult.Successful)
            {
                result.ButtonNumber = buttonNumberResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ButtonNumber)} for button object {result.ObjectId} with datatype uint32 : Error details : {buttonNumberResult.ErrorMessage} ");
            }

            // Enum columns are parsed by their own reader, which also gets the collector. Its
            // failure message is added here like any other.
            var buttonTypeResult = ButtonTypeReader.Read(dataReader, "buttontype", diagnosticCollector);
            if (buttonTypeResult.Successful)
            {
                result.ButtonType = buttonTypeResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ButtonType)} for button object {result.ObjectId} with datatype button type : Error details : {buttonTypeResult.ErrorMessage} ");
            }

            // Parsed the same way as ButtonType, by a reader dedicated to this enum.
            var contactClosureInputNormalStateResult = ContactClosureNormalStateTypeReader.Read(dataReader, "contactclosureinputnormalstate", diagnosticCollector);
            if (contactClosureInputNormalStateResult.Successful)
            {
                result.ContactClosureInputNormalState = contactClosureInputNormalStateResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ContactClosureInputNormalState)} for button object {result.ObjectId} with datatype contact closure normal state type : Error details : {contactClosureInputNormalStateResult.ErrorMessage} ");
            }

            // The same pattern repeats for each transmit flag: read, store on success, otherwise
            // add a line with that flag's name.
            var transmitHoldSevenResult = dataReader.GetNotNullBoolValue("transmitholdseven");
            if (transmitHoldSevenResult.Successful)
            {
                result.TransmitHoldSeven = transmitHoldSevenResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldSeven)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldSevenResult.ErrorMessage} ");
            }

            var transmitHoldSixResult = dataReader.GetNotNullBoolValue("transmitholdsix");
            if (transmitHoldSixResult.Successful)
            {
                result.TransmitHoldSix = transmitHoldSixResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldSix)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldSixResult.ErrorMessage} ");
            }

            var transmitHoldFiveResult = dataReader.GetNotNullBoolValue("transmitholdfive");
            if (transmitHoldFiveResult.Successful)
            {
                result.TransmitHoldFive = transmitHoldFiveResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldFive)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldFiveResult.ErrorMessage} ");
            }

            var transmitHoldFourResult = dataReader.GetNotNullBoolValue("transmitholdfour");
            if (transmitHoldFourResult.Successful)
            {
                result.TransmitHoldFour = transmitHoldFourResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldFour)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldFourResult.ErrorMessage} ");
            }

            var transmitHoldThreeResult = dataReader.GetNotNullBoolValue("transmitholdthree");
            if (transmitHoldThreeResult.Successful)
            {
                result.TransmitHoldThree = transmitHoldThreeResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldThree)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldThreeResult.ErrorMessage} ");
            }

            var transmitHoldTwoResult = dataReader.GetNotNullBoolValue("transmitholdtwo");
            if (transmitHoldTwoResult.Successful)
            {
                result.TransmitHoldTwo = transmitHoldTwoResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldTwo)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldTwoResult.ErrorMessage} ");
            }

            var transmitHoldOneResult = dataReader.GetNotNullBoolValue("transmitholdone");
            if (transmitHoldOneResult.Successful)
            {
                result.TransmitHoldOne = transmitHoldOneResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldOne)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldOneResult.ErrorMessage} ");
            }

            var transmitHoldZeroResult = dataReader.GetNotNullBoolValue("transmitholdzero");
            if (transmitHoldZeroResult.Successful)
            {
                result.TransmitHoldZero = transmitHoldZeroResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHoldZero)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldZeroResult.ErrorMessage} ");
            }

            var transmitMultitapResult = dataReader.GetNotNullBoolValue("transmitmultitap");
            if (transmitMultitapResult.Successful)
            {
                result.TransmitMultitap = transmitMultitapResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitMultitap)} for button object {result.ObjectId} with datatype bool : Error details : {transmitMultitapResult.ErrorMessage} ");
            }

            var transmitHoldResult = dataReader.GetNotNullBoolValue("transmithold");
            if (transmitHoldResult.Successful)
            {
                result.TransmitHold = transmitHoldResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitHold)} for button object {result.ObjectId} with datatype bool : Error details : {transmitHoldResult.ErrorMessage} ");
            }

            var transmitReleaseResult = dataReader.GetNotNullBoolValue("transmitrelease");
            if (transmitReleaseResult.Successful)
            {
                result.TransmitRelease = transmitReleaseResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitRelease)} for button object {result.ObjectId} with datatype bool : Error details : {transmitReleaseResult.ErrorMessage} ");
            }

            var transmitPressResult = dataReader.GetNotNullBoolValue("transmitpress");
            if (transmitPressResult.Successful)
            {
                result.TransmitPress = transmitPressResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(TransmitPress)} for button object {result.ObjectId} with datatype bool : Error details : {transmitPressResult.ErrorMessage} ");
            }

            // Stored directly from its own column. Nothing here relates it to ButtonNumber.
            var leapButtonNumberResult = dataReader.GetNotNullUintValue("leapbuttonnumber");
            if (leapButtonNumberResult.Successful)
            {
                result.LeapButtonNumber = leapButtonNumberResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(LeapButtonNumber)} for button object {result.ObjectId} with datatype uint32 : Error details : {leapButtonNumberResult.ErrorMessage} ");
            }

            // The last field read. Its failure, like any earlier one, is enough to discard the
            // object.
            var buttonInfoIdResult = dataReader.GetNotNullUintValue("buttoninfoid");
            if (buttonInfoIdResult.Successful)
            {
                result.ButtonInfoId = buttonInfoIdResult.Value;
            }
            else
            {
                objectErrorBuilder.AppendLine($"Error in fetching {nameof(ButtonInfoId)} for button object {result.ObjectId} with datatype uint32 : Error details : {buttonInfoIdResult.ErrorMessage} ");
            }

            // Only read failures reach this builder. Relationship errors and name warnings leave
            // it empty, so such an object is still returned.
            if (objectErrorBuilder.Length > 0)
            {
                result = null;
            }
            // On success the message is empty and the object is non-null. For example, if two
            // fields fail, the message has two lines and the object is null.
            return (result, objectErrorBuilder.ToString());
        }

        /// <summary>
        /// Shows only the id and parent fields.
        /// </summary>
        public override string ToString()
        {
            return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
        }
    }
}
