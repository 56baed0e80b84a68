/*
 * Reads one staged control station record by id into a new StagedControlStation, checking that its
 * parent id names an existing area record and that its name passes the ADR naming check. Failed
 * field reads are gathered as lines of error text, which forces a null result. A missing parent is
 * sent to the diagnostic collector as a non-recoverable error, and a non-conforming name is sent
 * as a warning only. The data source must be able to open readers for the controlstation and area
 * tables.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using System.Text;

namespace Belridor.PCDesigner.StagedDomainObjects
{
    public class StagedControlStation : IStagedObject
    {
        /// <summary>
        /// Private so that instances come only from ValidateAndCreateStagedObject, which sets
        /// ModificationType.
        /// </summary>
        private StagedControlStation() { }

        public uint ObjectId { get; set; }

        public string ExtendedObjectId { get; set; }


        /// <summary>
        /// True only for Add; every other modification type yields false.
        /// </summary>
        public bool IsNewObject => ModificationType == EntityModificationType.Create;

        public EntityModificationType ModificationType { get; private set; }

        /// <summary>
        /// Must name an area record; 0 or an unknown id is reported to the collector but still
        /// stored.
        /// </summary>
        public uint ParentId { get; set; }

        public uint ParentType { get; set; }

        public int? SortOrder { get; set; }

        public uint? ColorInfoId { get; set; }

        public string Name { get; set; }

        public string BoxNumber { get; set; }

        public int? ShadeGroupCount { get; set; }

        public bool HasTranslucentCover { get; set; }

        public bool UsePicoPedestal { get; set; }

        public bool PicoAdapterKitRequired { get; set; }

        /// <summary>
        /// Never null, since ParentId is a plain uint.
        /// </summary>
        public uint? GetParentId() => ParentId;


        /// <summary>
        /// Same pattern as the button group factory: every column is read even after failures, and
        /// read failures null the result. A missing area parent or a non-conforming name goes only
        /// to diagnosticCollector, so the object can still be returned and callers must check both
        /// outputs.
        /// </summary>
        public static (StagedControlStation, string) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
        {

            StringBuilder errorMessageBuilder = new StringBuilder();

            using (var reader = dataSource.GetStagedObjectDataReaderFor("controlstation", objectId, diagnosticCollector))
            {

                // A missing row does not end the method early. The field reads below still run,
                // and their failures are added after this line, giving a null object.
                if (!reader.Read())
                    errorMessageBuilder.AppendLine("Record not found for controlstation object " + objectId);

                StagedControlStation retObj = new StagedControlStation();

                retObj.ModificationType = modificationType;
                // Read first so that later messages and relationship errors can quote it; if this
                // read fails they show 0.
                var objectIdOrError = reader.GetNotNullUintValue("objectid");
                if (objectIdOrError.Successful)
                {
                    retObj.ObjectId = objectIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ObjectId for control station object {retObj.ObjectId} with datatype uint32 : Error details : {objectIdOrError.ErrorMessage} ");
                }

                var extendedObjectIdOrError = reader.GetNotNullStringValue("extendedobjectid");
                if (extendedObjectIdOrError.Successful)
                {
                    retObj.ExtendedObjectId = extendedObjectIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ExtendedObjectId for control station object {retObj.ObjectId} with datatype string : Error details : {extendedObjectIdOrError.ErrorMessage} ");
                }

                var parentIdOrError = reader.GetNotNullUintValue("parentid");
                if (parentIdOrError.Successful)
                {
                    retObj.ParentId = parentIdOrError.Value;
                    var fkparentId = retObj.ParentId;
                    // Zero cannot name an area, so it is reported without querying the data
                    // source.
                    if (fkparentId == 0)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(retObj.ObjectId, fkparentId));
                    }
                    else
                    {
                        var id = fkparentId;
                        // Only area records are accepted as a control station's parent.
                        string[] referencedObjects = new string[] { "area" };
                        bool parentExists = false;
                        foreach (var referencedObject in referencedObjects)
                        {
                            // Each lookup opens and disposes its own reader. For example, parentid
                            // 9 passes only if area row 9 can be read.
                            using (var fkreader = dataSource.GetStagedObjectDataReaderFor(referencedObject, id, diagnosticCollector))
                            {
                                if (fkreader.Read())
                                {
                                    parentExists = true;
                                    break;
                                }
                            }
                        }
                        // Goes to the collector, not the error text, so the object is still
                        // returned.
                        if (!parentExists)
                        {
                            diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(retObj.ObjectId, id));
                        }
                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ParentId for control station object {retObj.ObjectId} with datatype uint32 : Error details : {parentIdOrError.ErrorMessage} ");
                }

                var parentTypeOrError = reader.GetNotNullUintValue("parenttype");
                if (parentTypeOrError.Successful)
                {
                    retObj.ParentType = parentTypeOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ParentType for control station object {retObj.ObjectId} with datatype uint32 : Error details : {parentTypeOrError.ErrorMessage} ");
                }

                var sortOrderOrError = reader.GetIntValue("sortorder");
                if (sortOrderOrError.Successful)
                {
                    retObj.SortOrder = sortOrderOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching SortOrder for control station object {retObj.ObjectId} with datatype int32 : Error details : {sortOrderOrError.ErrorMessage} ");
                }

                var colorInfoIdOrError = reader.GetUintValue("colorinfoid");
                if (colorInfoIdOrError.Successful)
                {
                    retObj.ColorInfoId = colorInfoIdOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ColorInfoId for control station object {retObj.ObjectId} with datatype uint32 : Error details : {colorInfoIdOrError.ErrorMessage} ");
                }

                var nameOrError = reader.GetStringValue("name");
                if (nameOrError.Successful)
                {
                    var field = nameOrError.Value;
                    // A name that fails the ADR check raises only a warning. It does not add to
                    // the error text and is kept as read.
                    if (!CodeGenValidatorUtils.IsValidNameAsPerADR(field))
                    {
                        diagnosticCollector.AddWarning(new NameDoesNotConformToAdrWarning(retObj.ObjectId, field));
                    }
                    retObj.Name = nameOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching Name for control station object {retObj.ObjectId} with datatype name : Error details : {nameOrError.ErrorMessage} ");
                }

                var boxNumberOrError = reader.GetStringValue("boxnumber");
                if (boxNumberOrError.Successful)
                {
                    retObj.BoxNumber = boxNumberOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching BoxNumber for control station object {retObj.ObjectId} with datatype string : Error details : {boxNumberOrError.ErrorMessage} ");
                }

                var shadeGroupCountOrError = reader.GetIntValue("shadegroupcount");
                if (shadeGroupCountOrError.Successful)
                {
                    retObj.ShadeGroupCount = shadeGroupCountOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching ShadeGroupCount for control station object {retObj.ObjectId} with datatype int32 : Error details : {shadeGroupCountOrError.ErrorMessage} ");
                }

                // The three flags are read with the non-null reader because their properties are
                // plain bools.
                var hasTranslucentCoverOrError = reader.GetNotNullBoolValue("hastranslucentcover");
                if (hasTranslucentCoverOrError.Successful)
                {
                    retObj.HasTranslucentCover = hasTranslucentCoverOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching HasTranslucentCover for control station object {retObj.ObjectId} with datatype bool : Error details : {hasTranslucentCoverOrError.ErrorMessage} ");
                }

                var usePicoPedestalOrError = reader.GetNotNullBoolValue("usepicopedestal");
                if (usePicoPedestalOrError.Successful)
                {
                    retObj.UsePicoPedestal = usePicoPedestalOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching UsePicoPedestal for control station object {retObj.ObjectId} with datatype bool : Error details : {usePicoPedestalOrError.ErrorMessage} ");
                }

                var picoAdapterKitRequiredOrError = reader.GetNotNullBoolValue("picoadapterkitrequired");
                if (picoAdapterKitRequiredOrError.Successful)
                {
                    retObj.PicoAdapterKitRequired = picoAdapterKitRequiredOrError.Value;
                }
                else
                {
                    errorMessageBuilder.AppendLine($"Error in fetching PicoAdapterKitRequired for control station object {retObj.ObjectId} with datatype bool : Error details : {picoAdapterKitRequiredOrError.ErrorMessage} ");
                }

                // Any added line, including the record-not-found line, discards the partly filled
                // object.
                if (errorMessageBuilder.Length > 0)
                    retObj = null;

                // The error string is empty exactly when the returned object is non-null.
                return (retObj, errorMessageBuilder.ToString());
            }

        }

        /// <summary>
        /// Shows only identity and parent data, in the same format as the button group.
        /// </summary>
        public override string ToString()
        {
            return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
        }
    }
}
