/*
 * Builds a fixture-assignment object from one staged record and checks that the record's links
 * point at staged records that exist. ValidateAndCreateStagedObject opens a reader for the
 * requested id and fills a new instance one column at a time. Each failed column read adds a line
 * to a shared StringBuilder. Broken or zero links go to the diagnostic collector as
 * non-recoverable errors instead, so a bad link alone never stops the object from being returned.
 * The caller gets the object only when no read error was recorded; otherwise it gets null together
 * with the collected text.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.StagedDomainObjects;

public class StagedFixtureAssignment : IStagedObject
{
    /// <summary>
    /// The constructor is private, so the static factory is the only way to get an instance, and
    /// every instance has gone through the read-and-check steps below.
    /// </summary>
    private StagedFixtureAssignment() { }

    public uint ObjectId { get; set; }
    public string ExtendedObjectId { get; set; }
    public bool IsNewObject => ModificationType == EntityModificationType.Create;
    /// <summary>
    /// ModificationType is copied from the caller's argument inside the factory, never read from
    /// the record; IsNewObject depends on it alone.
    /// </summary>
    public EntityModificationType ModificationType { get; private set; }
    public uint ParentId { get; set; }
    public uint ParentType { get; set; }
    public uint FixtureId { get; set; }
    /// <summary>
    /// This is the only nullable value on this type; it is filled by the nullable getter further
    /// down, while every other column uses a NotNull getter.
    /// </summary>
    public uint? NumberOfFixtures { get; set; }

    /// <summary>
    /// Always returns the stored ParentId and never null. On any object the factory returns, the
    /// parentid read succeeded, because a failed read makes the factory return null.
    /// </summary>
    public uint? GetParentId()
    {
        return this.ParentId;
    }

    public static (StagedFixtureAssignment stagedObj, string dataReadingError) ValidateAndCreateStagedObject(uint objectId, EntityModificationType modificationType, IProcessorDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
    {
        var dataReadingError = new System.Text.StringBuilder();

        using (IStagedObjectDataReader reader = dataSource.GetStagedObjectDataReaderFor("fixtureassignment", objectId, diagnosticCollector))
        {
            // A missing row is recorded, but the column reads below still run. The text may
            // therefore hold further lines from those reads, and the final length check discards
            // the object either way.
            if (!reader.Read())
            {
                dataReadingError.AppendLine("Record not found for fixtureassignment object " + objectId);
            }

            StagedFixtureAssignment stagedObject = new StagedFixtureAssignment();

            stagedObject.ModificationType = modificationType;

            // The error messages in this method embed stagedObject.ObjectId, which stays 0 until
            // this read succeeds, so messages written after a failed objectid read show 0.
            var resultObjectId = reader.GetNotNullUintValue("objectid");
            if (resultObjectId.Successful)
            {
                stagedObject.ObjectId = resultObjectId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ObjectId for fixture assignment object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultObjectId.ErrorMessage} ");
            }


            var resultExtendedObjectId = reader.GetNotNullStringValue("extendedobjectid");
            if (resultExtendedObjectId.Successful)
            {
                stagedObject.ExtendedObjectId = resultExtendedObjectId.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ExtendedObjectId for fixture assignment object {stagedObject.ObjectId} with datatype string : Error details : {resultExtendedObjectId.ErrorMessage} ");
            }


            var resultParentId = reader.GetNotNullUintValue("parentid");
            if (resultParentId.Successful)
            {
                stagedObject.ParentId = resultParentId.Value;

                // A zero parent id counts as a broken link rather than a read error. It is
                // reported to the collector with the object id and the bad id.
                if (stagedObject.ParentId == 0)
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.ParentId));
                }
                else
                {
                    bool parentExists = false;
                    // The parent may be either an emitter or a switch leg, and the loop stops at
                    // the first type whose reader finds a row. For example, with parentid 42, no
                    // staged emitter 42 but a staged switchleg 42, the first Read fails and the
                    // second succeeds, so parentExists becomes true and nothing is reported.
                    foreach (string typeName in new[] { "emitter", "switchleg" })
                    {
                        using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(typeName, stagedObject.ParentId, diagnosticCollector);
                        if (relationshipReader.Read())
                        {
                            parentExists = true;
                            break;
                        }
                    }

                    if (!parentExists)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.ParentId));
                    }
                }
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ParentId for fixture assignment object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultParentId.ErrorMessage} ");
            }


            var resultParentType = reader.GetNotNullUintValue("parenttype");
            if (resultParentType.Successful)
            {
                stagedObject.ParentType = resultParentType.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching ParentType for fixture assignment object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultParentType.ErrorMessage} ");
            }


            var resultFixtureId = reader.GetNotNullUintValue("reffixtureid");
            if (resultFixtureId.Successful)
            {
                stagedObject.FixtureId = resultFixtureId.Value;

                // The fixture link follows the same rule as the parent: zero, or no staged fixture
                // row, adds an InvalidRelationshipError carrying the fixture id. The object is
                // still returned if every column read succeeded.
                if (stagedObject.FixtureId == 0)
                {
                    diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.FixtureId));
                }
                else
                {
                    bool fixtureExists = false;
                    foreach (string typeName in new[] { "fixture" })
                    {
                        using IStagedObjectDataReader relationshipReader = dataSource.GetStagedObjectDataReaderFor(typeName, stagedObject.FixtureId, diagnosticCollector);
                        if (relationshipReader.Read())
                        {
                            fixtureExists = true;
                            break;
                        }
                    }

                    if (!fixtureExists)
                    {
                        diagnosticCollector.AddNonRecoverableError(new InvalidRelationshipError(stagedObject.ObjectId, stagedObject.FixtureId));
                    }
                }
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching FixtureId for fixture assignment object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultFixtureId.ErrorMessage} ");
            }


            // Unlike the NotNull reads above, this getter feeds a uint? property, so the stored
            // value can be null.
            var resultNumberOfFixtures = reader.GetUintValue("numberoffixtures");
            if (resultNumberOfFixtures.Successful)
            {
                stagedObject.NumberOfFixtures = resultNumberOfFixtures.Value;
            }
            else
            {
                dataReadingError.AppendLine($"Error in fetching NumberOfFixtures for fixture assignment object {stagedObject.ObjectId} with datatype uint32 : Error details : {resultNumberOfFixtures.ErrorMessage} ");
            }


            // Any appended line, including "Record not found", turns the result into null. For
            // example, if only the parenttype read fails, the caller receives (null, that single
            // line).
            if (dataReadingError.Length > 0)
            {
                stagedObject = null;
            }

            return (stagedObject, dataReadingError.ToString());
        }
    }

    /// <summary>
    /// Shows only the id, parent id and parent type, which is enough to place the object in its
    /// hierarchy.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {this.ObjectId}, StagedObject ParentId: {this.ParentId}, StagedObject ParentType: {this.ParentType}";
    }
}
