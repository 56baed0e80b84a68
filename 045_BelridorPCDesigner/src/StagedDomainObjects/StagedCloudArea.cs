/*
 * Builds a staged area record from cloud data: its name, sort order, occupancy control type and
 * parent reference. ValidateAndCreateStagedObject is the only way to construct one, because the
 * constructor is private. It fetches the area DTO, copies the direct fields, then parses the
 * parent URI. Every problem is appended to one StringBuilder, and any text in it makes the method
 * return a null object together with that text. Callers therefore receive either a populated
 * object with an empty message or null with the errors.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.CloudKey;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using System.Text;

namespace Belridor.PCDesigner.StagedDomainObjects;

/// <summary>
/// Staged cloud area for staging area data from Cloud source
/// </summary>
public class StagedCloudArea : IStagedObject
{
    public uint ObjectId { get; set; }
   
    public required string ExtendedObjectId { get; set; }
    public bool IsNewObject => ModificationType == EntityModificationType.Create;
    public EntityModificationType ModificationType { get; private init; }

 #region Domain Object Properties

    /// <summary>
    /// Area Name
    /// </summary>
    public string Name { get; private set; } = string.Empty;

    /// <summary>
    /// Display order within the parent container
    /// </summary>
    public int SortOrder { get; private set; }

    /// <summary>
    /// Occupancy control type
    /// </summary>
    public string OccupancyControlType { get; private set; } = string.Empty;

    /// <summary>
    /// Parent ID reference. null if the area is a top level area. ""(empty) if the area is a top level area under logical system.
    /// </summary>
    public string? ParentId { get; private set; }
 #endregion

    /// <summary>
    /// Constructor for creating an staged Cloud area
    /// </summary>
    private StagedCloudArea()
    {
    }

    /// <summary>
    /// Cloud areas keep their parent in the string ParentId, so this numeric form always returns
    /// null.
    /// </summary>
    public uint? GetParentId()
    {
        return null;
    }

    public override string ToString()
    {
        // Uses ExtendedObjectId because ObjectId is 0 for every cloud area.
        return $"{nameof(StagedCloudArea)} Id: {ExtendedObjectId}, Name: {Name}";
    }
    
    /// <summary>
    /// Validates and creates a staged object with field population from cloud data.
    /// </summary>
    /// <param name="objectId">The object identifier</param>
    /// <param name="modificationType">Entity modification type from single source</param>
    /// <param name="dataSource">Cloud data source for reading fields</param>
    /// <returns>Tuple containing object and error details</returns>
    public static (StagedCloudArea, string) ValidateAndCreateStagedObject(string objectId, EntityModificationType modificationType, ICloudDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
    {
        var sb = new StringBuilder();
        // The object is created before the DTO is fetched, but it is returned only if no error has
        // been recorded.
        var stagedObject = new StagedCloudArea
        {
            ModificationType = modificationType,
            ObjectId = 0, // Always 0 for cloud objects
            ExtendedObjectId = objectId
        };

        try
        {
            var areaDto = dataSource.GetAreaDTOByXId(objectId);
            if (areaDto == null)
            {
                sb.AppendLine($"Area data not found for xID {objectId}");
                // A missing DTO exits at once, before any property is set.
                return (null!, sb.ToString());
            }

            ProcessDirectProperties(areaDto, stagedObject);
            ProcessParentReference(areaDto, stagedObject, sb);
            
        }
        catch (Exception ex)
        {
            // Any exception from fetching or mapping is recorded as a message rather than
            // propagated to the caller.
            sb.AppendLine($"Error processing area data for {objectId}: {ex.Message}");
        }

        // Validation decision at end
        if (sb.Length > 0)
        {
            // Any recorded text, including a parent parsing error, discards the object; a message
            // cannot be added without failing it.
            return (null!, sb.ToString());
        }

        return (stagedObject, sb.ToString());
    }
    
    /// <summary>
    /// Process direct property mappings from cloud API
    /// </summary>
    private static void ProcessDirectProperties(Belridor.Gulliver.TelsaTra.Dto.NdtAreaDto areaDto, StagedCloudArea stagedObject)
    {        
        // Direct properties
        stagedObject.Name = areaDto.Name ?? string.Empty;
        // SortOrder is copied unchanged, while the string fields on either side fall back to an
        // empty string when the DTO holds null.
        stagedObject.SortOrder = areaDto.SortOrder;
        stagedObject.OccupancyControlType = areaDto.OccupancyControlType ?? string.Empty;
    }

    /// <summary>
    /// Process parent reference by extracting the parent ID from cloud API URI
    /// E.g. "areas/ADFSFDSF" -> "ADFSFDSF" or "logicalsystems/LSYS123" -> "" (top level under logical system)
    /// </summary>
    private static void ProcessParentReference(Belridor.Gulliver.TelsaTra.Dto.NdtAreaDto areaDto, StagedCloudArea stagedObject, StringBuilder errorDetails)
    {
        // Default behavior is to set a null if parent entity cannot be extracted
        stagedObject.ParentId = null;
        // A null or empty reference leaves ParentId null, which is the top-level case.
        if (string.IsNullOrEmpty(areaDto.ParentReference))
        {
            return;
        }

        // Parse the URI
        try
        {
            var parentKey = CloudPrimaryKey.CreateFromUrl(areaDto.ParentReference);
            
            // A null key, or a key of any other type, leaves ParentId null without recording an
            // error.
            if (parentKey != null && parentKey.Type == CloudPrimaryKeyType.Area)
            {
                    stagedObject.ParentId = parentKey.ID;
                }
                else if (parentKey != null && parentKey.Type == CloudPrimaryKeyType.LogicalSystem)
                {
                    stagedObject.ParentId = "";
                }
        }
        catch (Exception urlEx)
        {
            // Only parsing errors reach errorDetails, and through the caller's check they make the
            // whole area fail.
            errorDetails.AppendLine($"Error parsing parent reference: {urlEx.Message}");
        }
    }
}
