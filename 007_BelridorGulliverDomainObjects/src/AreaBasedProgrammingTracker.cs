/*
 * Counts, per area, how many assignable objects of one tracked owner touch that area, so the owner
 * stays registered with an area only while at least one of its objects is there. The counts load
 * from a stored procedure keyed by the owner's Id on first use. After that, Add and Remove keep
 * the counts and the area's back-references in step, and ToString serialises the counts.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Keeps track of <see cref="IAreaBasedAssignableObject"/> assignments that occur in different <see cref="Area"/>s, including the Affected <see cref="Area"/>s when dealing with <see cref="StationAreaBehavior.ConditionalInclusive"/> or <see cref="StationAreaBehavior.AdvancedConditionalInclusive"/>
/// </summary>
internal class AreaBasedProgrammingTracker : IAreaBasedProgrammingTracker
{
    /// <summary>
    /// Maps each area to the number of assigned objects touching it. It is null until the first
    /// read of AffectedAreas, and Remove drops an entry when its count reaches zero.
    /// </summary>
    Dictionary<Area, uint> affectedAreas;
    /// <summary>
    /// Owner whose Id keys the database query and which is registered with, or unregistered from,
    /// each area.
    /// </summary>
    IAreaBasedProgrammingTracker trackingAreasFor;

    /// <summary>
    /// Stored procedure and parameter name used for loading; if either is null or empty, loading
    /// yields an empty map and no query runs.
    /// </summary>
    private string storedProcName;
    private string inpParameterName;

    const string KeyValueSeparator = ",";
    const string ItemSeparator = ";";

    public AreaBasedProgrammingTracker(IAreaBasedProgrammingTracker trackingAreasFor, string storedProcName, string inpParameterName)
    {
        this.trackingAreasFor = trackingAreasFor;
        this.storedProcName = storedProcName;
        this.inpParameterName = inpParameterName;
    }

    public uint Id => this.trackingAreasFor.Id;

    /// <summary>
    /// Loads on first access only; every member reads through here, so the database is queried
    /// lazily and once.
    /// </summary>
    private Dictionary<Area, uint> AffectedAreas
    {
        get
        {
            if (this.affectedAreas == null)
                LoadAffectedAreas();

            return affectedAreas;
        }
    }

    /// <summary>
    /// Each associated area gets one more count, so an object touching two areas raises both.
    /// </summary>
    public void AddAssignableObject(IAreaBasedAssignableObject assignableObject)
    {
        foreach (Area area in assignableObject.GetAssociatedAreas())
        {
            this.Add(area);
        }
    }

    public void RemoveAssignableObject(IAreaBasedAssignableObject assignableObject)
    {
        foreach (Area area in assignableObject.GetAssociatedAreas())
        {
            this.Remove(area);
        }
    }

    /// <summary>
    /// Only the first count for an area registers the owner with it, so repeated adds never
    /// register twice.
    /// </summary>
    public void Add(Area affectedArea)
    {
        if (!this.AffectedAreas.ContainsKey(affectedArea))
        {
            this.AffectedAreas.Add(affectedArea, 1);
            affectedArea.AddAffectingProgrammingTracker(this.trackingAreasFor);
        }
        else
        {
            this.AffectedAreas[affectedArea] += 1;
        }
    }

    /// <summary>
    /// When a count falls from 1 to 0, the entry is dropped and the owner is unregistered from that
    /// area. An area that is not in the map still gets the unregister call.
    /// </summary>
    public void Remove(Area affectedArea)
    {
        if (this.AffectedAreas.ContainsKey(affectedArea))
        {
            this.AffectedAreas[affectedArea] -= 1;
            if (this.AffectedAreas[affectedArea] == 0)
            {
                // The field is used directly because the property read in the condition above has
                // already loaded it.
                this.affectedAreas.Remove(affectedArea);
                affectedArea.RemoveAffectingProgrammingTracker(this.trackingAreasFor);
            }
        }
        else
        {
            affectedArea.RemoveAffectingProgrammingTracker(this.trackingAreasFor);
        }
        
    }

    public ReadOnlyCollection<Area> GetAffectedAreas()
    {
        // Copies the current keys, so later Add or Remove calls do not change the returned list.
        return this.AffectedAreas.Keys.ToList().AsReadOnly();
    }

    private void LoadAffectedAreas()
    {
        this.affectedAreas = new Dictionary<Area, uint>();

        if (!string.IsNullOrEmpty(this.storedProcName) && !string.IsNullOrEmpty(this.inpParameterName))
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider(this.storedProcName))
            {
                // The owner's Id is passed as the parameter; each returned row gives one area and
                // its stored count.
                dbProvider.Add(this.inpParameterName, this.Id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    uint areaId = reader.GetNotNullUInt32("AreaID");

                    uint assignableObjCount = reader.GetNotNullUInt32("AssignableObjCount");

                    Area affectedArea = Area.Fetch(areaId);

                    // Dictionary.Add throws if the reader returns the same AreaID twice.
                    this.affectedAreas.Add(affectedArea, assignableObjCount);
                }
            }
        }
    }

    public override string ToString()
    {
        string output = string.Empty;

        foreach (KeyValuePair<Area, uint> area in this.AffectedAreas)
        {
            // Each entry becomes Id,count; so areas 3 (count 2) and 7 (count 1) give 3,2;7,1;
            // before trimming.
            output += string.Format("{0}{1}{2}{3}", area.Key.Id, KeyValueSeparator, area.Value, ItemSeparator);
        }

        // Drops the trailing separator, giving 3,2;7,1, while an empty map returns an empty
        // string.
        output = !string.IsNullOrEmpty(output) ? output.Remove(output.Length - 1) : output;

        return output;
    }
}
