/*
 * Loads project domain objects by numeric id, or by string id for areas only, picking the matching
 * Fetch call from an ObjectType value. It also provides a single area named Import_Foster_Area
 * under the project's root area, looked up by exact name. GetOrNewFosterParentArea creates that
 * area if needed and keeps it in a field, so later calls reuse it. FirstOrDefaultFosterParentArea
 * only searches, never creates, and does not touch the cached field.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.PCDesigner.SystemSync;

public class DomainObjectLoader : OverallProcess.IDomainObjectLoader
{
    /// <summary>
    /// The lookups match this name with string.Equals, so the match is exact and case-sensitive.
    /// </summary>
    public static readonly string FosterAreaName = "Import_Foster_Area";
    /// <summary>
    /// Filled on the first GetOrNewFosterParentArea call and kept for the lifetime of this loader.
    /// </summary>
    private Area? fosterParentArea;
    
    /// <summary>
    /// The case labels are ObjectType members brought in by the using static directive. Each one
    /// routes to that domain type's static Fetch by id. Types not listed return null instead of
    /// throwing, so callers must handle null both for unsupported types and for whatever Fetch
    /// itself returns.
    /// </summary>
    public ProjectDomainObjectBase? Fetch(uint id, Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
    {
            return objectType switch
            {
                ObjectType.Project => Gulliver.DomainObjects.Project.Fetch(id),
                ObjectType.Area => Gulliver.DomainObjects.Area.Fetch(id),
                ObjectType.Zone => Gulliver.DomainObjects.Zone.Fetch(id),
                ObjectType.SwitchLeg => Gulliver.DomainObjects.SwitchLeg.Fetch(id),
                ObjectType.SwitchLegController => Gulliver.DomainObjects.SwitchLegController.Fetch(id),
                ObjectType.FixtureAssignment => Gulliver.DomainObjects.FixtureAssignment.Fetch(id),
                ObjectType.ControlStationDevice => Gulliver.DomainObjects.ControlStationDevice.Fetch(id),
                ObjectType.ControlStation => Gulliver.DomainObjects.ControlStation.Fetch(id),
                ObjectType.Button => Gulliver.DomainObjects.KeypadButton.Fetch(id),
                ObjectType.EngravingPosition => Gulliver.DomainObjects.EngravingPosition.Fetch(id),
                ObjectType.Link => Gulliver.DomainObjects.Link.Fetch(id),
                ObjectType.LinkNode => Gulliver.DomainObjects.LinkNode.Fetch(id),
                ObjectType.ZoneControlUI => Gulliver.DomainObjects.ZoneControlUI.Fetch(id),
                ObjectType.Fixture => Gulliver.DomainObjects.Fixture.Fetch(id),
                ObjectType.KeypadController => Gulliver.DomainObjects.KeypadController.Fetch(id),
                ObjectType.ButtonGroup => Gulliver.DomainObjects.ButtonGroup.Fetch(id),
                ObjectType.Led  => Gulliver.DomainObjects.Led.Fetch(id),
                ObjectType.LedController  => Gulliver.DomainObjects.LedController.Fetch(id),
                
                _ => null // Return null for unsupported types
            };
       
    }

    /// <summary>
    /// Only areas can be fetched by a string id here. Every other type returns null without any
    /// lookup.
    /// </summary>
    public ProjectDomainObjectBase? FetchXid(string id, Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
    {
        return objectType switch
        {
            ObjectType.Area => Gulliver.DomainObjects.Area.Fetch(id),
            _ => null // Return null for unsupported types
        };
    }

    /// <summary>
    /// Only the first call does the search or creation. Later calls return the cached instance
    /// without searching the root area again.
    /// </summary>
    public Area GetOrNewFosterParentArea()
    {
        if (fosterParentArea is null)
        {
            fosterParentArea = FetchExistingOrCreateNewFosterParentArea();
        }

        return fosterParentArea;
    }

    private Area FetchExistingOrCreateNewFosterParentArea()
    {
        Area rootArea = Gulliver.DomainObjects.Project.Fetch().GetRootArea();
        // Searches the root area's child areas from GetAllChildAreas(false) and takes the first
        // whose name exactly equals FosterAreaName.
        Area? fosterArea = rootArea.GetAllChildAreas(false).Find(x => x.Name.Equals(FosterAreaName));
        if (fosterArea is not null)
        {
            return fosterArea;
        }
        else
        {
            
            Area? newArea = null;
            // The new area is added through the application dispatcher, and the closure writes the
            // result into newArea.
            Gulliver.UIFramework.WpfCore.Utils.UtilityFunctions.RunOnApplicationDispatcher(() => {
                newArea = rootArea.AddNewArea(FosterAreaName);
            });

            // If newArea is still null after the dispatcher call, a SyncException is thrown
            // instead of returning null, so GetOrNewFosterParentArea never returns null.
            if (newArea is not null)
            {
                return newArea;
            }
            else
            {
                throw new SyncException("Could not create foster area.");
            }
        }
        
    }
    
    /// <summary>
    /// Runs the same exact-name search as above and returns null when no such area exists.
    /// </summary>
    public Area? FirstOrDefaultFosterParentArea()
    {
        return Gulliver.DomainObjects.Project.Fetch().GetRootArea().GetAllChildAreas(false).Find(x => x.Name.Equals(FosterAreaName));
    }

}
