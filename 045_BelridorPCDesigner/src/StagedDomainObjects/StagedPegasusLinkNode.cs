/*
 * Reads one staged "pegasuslinknode" row into a StagedPegasusLinkNode and checks two links. Its
 * parent must exist in "controlstationdevice" or "smartlamp", and its PegasusLinkId must exist in
 * "pegasuslink". ValidateAndCreateStagedObject reads the columns in a fixed order and adds a line
 * to one StringBuilder for each failed read, while broken links are sent to the diagnostic
 * collector. The result is either the filled node with empty error text, or null with every
 * collected error line.
 */
using System.Text;

namespace Belridor.PCDesigner.StagedDomainObjects;

/// <summary>
/// Staged form of one link-node row. AddressOnLink is a ushort, and the two byte-array properties
/// hold blob columns as the reader returns them.
/// </summary>
public class StagedPegasusLinkNode :
    Belridor.PCDesigner.SystemSync.StagedDOGeneration.IStagedObject
{
    /// <summary>
    /// Private so that only the factory method creates instances and sets ModificationType.
    /// </summary>
    private StagedPegasusLinkNode(){}
    
    public uint ObjectId { get; set; }
    public string ExtendedObjectId { get; set; }
    public bool IsNewObject => ModificationType == Belridor.PCDesigner.SystemSyncCommon.EntityModificationType.Create;
    public Belridor.PCDesigner.SystemSyncCommon.EntityModificationType ModificationType { get; private set; }

    public uint ParentId { get; set; }
    public uint ParentType { get; set; }
    /// <summary>
    /// A second foreign key. It is checked the same way as ParentId, but only against
    /// "pegasuslink".
    /// </summary>
    public uint PegasusLinkId { get; set; }
    public ushort AddressOnLink { get; set; }
    /// <summary>
    /// Filled from blob column "eui64". The array is stored as returned, with no length check.
    /// </summary>
    public byte[] Eui_64 { get; set; }
    public string JoinerCredentials { get; set; }
    public uint LinkNodeNumber { get; set; }
    public byte[] UnicastIpv6Address { get; set; }

    /// <summary>
    /// Returns ParentId as uint?. It is never null and is 0 when "parentid" was not read.
    /// </summary>
    public uint? GetParentId()
    {
        return ParentId;
    }

    /// <summary>
    /// Both foreign keys are checked only inside the branch where their read succeeded. A failed
    /// read gives a builder line, while a zero or unmatched key gives a collector error and still
    /// leaves the node returned if no builder line was added.
    /// </summary>
    public static (StagedPegasusLinkNode tableData, string error) ValidateAndCreateStagedObject(uint objectId, Belridor.PCDesigner.SystemSyncCommon.EntityModificationType modificationType, Belridor.PCDesigner.SourceGeneratorDataReader.IProcessorDataSyncSource dataSource, Belridor.PCDesigner.SystemSyncCommon.IDiagnosticCollector diagnosticCollector)
    {
        StringBuilder registrationErrorBuilder = new StringBuilder();
        // Disposed when the method ends. All column reads use this reader's current row.
        using var rowEnumerator = dataSource.GetStagedObjectDataReaderFor("pegasuslinknode", objectId, diagnosticCollector);

        // A missing row is recorded but does not stop the method. The non-empty builder still
        // forces a null result.
        if(!rowEnumerator.Read())
        {
            registrationErrorBuilder.AppendLine("Record not found for pegasuslinknode object "+objectId);
        }
        var pegasusLinkNode = new StagedPegasusLinkNode();
        pegasusLinkNode.ModificationType = modificationType;
        // Read first because every later message includes ObjectId, which shows 0 if this read
        // fails.
        var objectIdResult = rowEnumerator.GetNotNullUintValue("objectid");
        if(objectIdResult.Successful)
        {
            pegasusLinkNode.ObjectId = objectIdResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ObjectId for pegasus link node object {pegasusLinkNode.ObjectId} with datatype uint32 : Error details : {objectIdResult.ErrorMessage} ");
        }
        var extendedObjectIdResult = rowEnumerator.GetNotNullStringValue("extendedobjectid");
        if(extendedObjectIdResult.Successful)
        {
            pegasusLinkNode.ExtendedObjectId = extendedObjectIdResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ExtendedObjectId for pegasus link node object {pegasusLinkNode.ObjectId} with datatype string : Error details : {extendedObjectIdResult.ErrorMessage} ");
        }
        var parentIdResult = rowEnumerator.GetNotNullUintValue("parentid");
        if (parentIdResult.Successful)
        {
            pegasusLinkNode.ParentId = parentIdResult.Value!;
            var parentId = pegasusLinkNode.ParentId;

            // ---- 2. Validate foreign key (Null Check) ----
            if (parentId == 0)
            {
                // A zero parent id is reported with no table lookup.
                diagnosticCollector.AddNonRecoverableError(
                    new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                        pegasusLinkNode.ObjectId,
                        parentId)
                );
            }
            else
            {
                // The two candidate tables are tried in order. Example: parentid 7 with no
                // "controlstationdevice" row but a "smartlamp" row sets foundInAny on the second
                // reader, and no error is added. If neither table has id 7, exactly one
                // relationship error is added.
                var parentTableCandidates = new[] { "controlstationdevice", "smartlamp" };
                bool foundInAny = false;

                foreach (var candidate in parentTableCandidates)
                {
                    using var parentTableReader =
                        dataSource.GetStagedObjectDataReaderFor(candidate, parentId, diagnosticCollector);

                    if (parentTableReader.Read())
                    {
                        foundInAny = true;
                        break;
                    }
                }

                // ---- 3. Validate existence across ALL parent tables ----
                if (!foundInAny)
                {
                    // Reported to the collector only, so this alone does not make the returned
                    // node null.
                    diagnosticCollector.AddNonRecoverableError(
                        new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                            pegasusLinkNode.ObjectId,
                            parentId)
                    );
                }
            }
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ParentId for pegasus link node object {pegasusLinkNode.ObjectId} with datatype uint32 : Error details : {parentIdResult.ErrorMessage} ");
        }
        var parentTypeResult = rowEnumerator.GetNotNullUintValue("parenttype");
        if(parentTypeResult.Successful)
        {
            pegasusLinkNode.ParentType = parentTypeResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching ParentType for pegasus link node object {pegasusLinkNode.ObjectId} with datatype uint32 : Error details : {parentTypeResult.ErrorMessage} ");
        }
        // The link reference is checked after the parent, with the same zero check and table
        // lookup.
        var pegasusLinkIdResult = rowEnumerator.GetNotNullUintValue("pegasuslinkid");
        if (pegasusLinkIdResult.Successful)
        {
            pegasusLinkNode.PegasusLinkId = pegasusLinkIdResult.Value!;
            var pegasusLinkId = pegasusLinkNode.PegasusLinkId;

            // ---- 2. Validate foreign key (Null Check) ----
            if (pegasusLinkId == 0)
            {
                // A zero link id is reported the same way, with the link id as the related id.
                diagnosticCollector.AddNonRecoverableError(
                    new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                        pegasusLinkNode.ObjectId,
                        pegasusLinkId)
                );
            }
            else
            {
                // "pegasuslink" is the only table that can satisfy this key.
                var parentTableCandidates = new[] { "pegasuslink" };
                bool foundInAny = false;

                foreach (var candidate in parentTableCandidates)
                {
                    using var parentTableReader =
                        dataSource.GetStagedObjectDataReaderFor(candidate, pegasusLinkId, diagnosticCollector);

                    if (parentTableReader.Read())
                    {
                        foundInAny = true;
                        break;
                    }
                }

                // ---- 3. Validate existence across ALL parent tables ----
                if (!foundInAny)
                {
                    diagnosticCollector.AddNonRecoverableError(
                        new Belridor.PCDesigner.SystemSync.StagedDOGeneration.InvalidRelationshipError(
                            pegasusLinkNode.ObjectId,
                            pegasusLinkId)
                    );
                }
            }
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching PegasusLinkId for pegasus link node object {pegasusLinkNode.ObjectId} with datatype uint32 : Error details : {pegasusLinkIdResult.ErrorMessage} ");
        }
        // Read with the not-null ushort reader. Its error text names the datatype uint16.
        var addressOnLinkResult = rowEnumerator.GetNotNullUshortValue("addressonlink");
        if(addressOnLinkResult.Successful)
        {
            pegasusLinkNode.AddressOnLink = addressOnLinkResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching AddressOnLink for pegasus link node object {pegasusLinkNode.ObjectId} with datatype uint16 : Error details : {addressOnLinkResult.ErrorMessage} ");
        }
        // Blob columns are read with GetByteArrayValue and stored as returned.
        var eui_64Result = rowEnumerator.GetByteArrayValue("eui64");
        if(eui_64Result.Successful)
        {
            pegasusLinkNode.Eui_64 = eui_64Result.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching Eui_64 for pegasus link node object {pegasusLinkNode.ObjectId} with datatype blob : Error details : {eui_64Result.ErrorMessage} ");
        }
        // Uses the optional-string reader GetStringValue, unlike the not-null read used for
        // ExtendedObjectId.
        var joinerCredentialsResult = rowEnumerator.GetStringValue("joinercredentials");
        if(joinerCredentialsResult.Successful)
        {
            pegasusLinkNode.JoinerCredentials = joinerCredentialsResult.Value;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching JoinerCredentials for pegasus link node object {pegasusLinkNode.ObjectId} with datatype string : Error details : {joinerCredentialsResult.ErrorMessage} ");
        }
        var linkNodeNumberResult = rowEnumerator.GetNotNullUintValue("linknodenumber");
        if(linkNodeNumberResult.Successful)
        {
            pegasusLinkNode.LinkNodeNumber = linkNodeNumberResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching LinkNodeNumber for pegasus link node object {pegasusLinkNode.ObjectId} with datatype uint32 : Error details : {linkNodeNumberResult.ErrorMessage} ");
        }
        var unicastIpv6AddressResult = rowEnumerator.GetByteArrayValue("unicastipv6address");
        if(unicastIpv6AddressResult.Successful)
        {
            pegasusLinkNode.UnicastIpv6Address = unicastIpv6AddressResult.Value!;
        }
        else
        {
            registrationErrorBuilder.AppendLine($"Error in fetching UnicastIpv6Address for pegasus link node object {pegasusLinkNode.ObjectId} with datatype blob : Error details : {unicastIpv6AddressResult.ErrorMessage} ");
        }
        // Any builder line discards the node, even when both link checks passed.
        if(registrationErrorBuilder.Length > 0)
        {
            pegasusLinkNode = null!;
        }
        return (pegasusLinkNode, registrationErrorBuilder.ToString());
    }

    /// <summary>
    /// Shows only the id, parent id and parent type, not the link address or blob fields.
    /// </summary>
    public override string ToString()
    {
        return $"StagedObject Id: {ObjectId}, StagedObject ParentId: {ParentId}, StagedObject ParentType: {ParentType}";
    }
}
