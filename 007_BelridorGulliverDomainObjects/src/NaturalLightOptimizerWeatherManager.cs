/*
 * Holds two cloud-cover thresholds for a natural light optimizer and reads, writes and deletes
 * them through stored procedures keyed by that optimizer's ID. The properties are read-only, so
 * values other than the defaults come only from Fetch.
 */
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public class NaturalLightOptimizerWeatherManager : INotifyPropertyChanged
{
    /// <summary>
    /// Defaults of 1 hour and 85 apply when the object is built by the constructor rather than
    /// Fetch.
    /// </summary>
    private uint futureHoursToActivateCloudy = 1;
    private uint minCloudCoverageForCloudy = 85;

    public NaturalLightOptimizerWeatherManager(uint naturalLightOptimizerId)
    {
        this.NaturalLightOptimizerId = naturalLightOptimizerId;
    }

    public uint NaturalLightOptimizerId { get; private set; }

    public uint FutureHoursToActivateCloudy
    {
        get => futureHoursToActivateCloudy;
    }
    
    public uint MinCloudCoverageForCloudy
    {
        get => minCloudCoverageForCloudy;
    }

    /// <summary>
    /// Sends the ID and both thresholds to one procedure on every call; the object tracks no
    /// changes, so nothing is skipped.
    /// </summary>
    internal void Write()
    {
        using IDBProvider provider = DataAccessManager.NewProjectProvider("ins_upd_NaturalLightOptimizerWeatherManager");
        provider.Add("@NaturalLightOptimizerId", this.NaturalLightOptimizerId);
        provider.Add("@MinCloudCoverageForCloudy", this.MinCloudCoverageForCloudy);
        provider.Add("@FutureHoursToActivateCloudy", this.FutureHoursToActivateCloudy);
        provider.ExecuteNonQuery();
    }

    public static NaturalLightOptimizerWeatherManager? Fetch(uint id)
    {
        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerWeatherManager"))
        {
            provider.Add("@NaturalLightOptimizerId", id);
            using (IBelridorDataReader reader = provider.ExecuteReader())
            {
                // No row for the ID yields null instead of an object with default thresholds.
                if (!reader.Read())
                {
                    return null;
                }
                // The object initialiser can set the private fields because it runs inside the
                // class.
                return new NaturalLightOptimizerWeatherManager(id)
                {
                    futureHoursToActivateCloudy = reader.GetNotNullUInt32("FutureHoursToActivateCloudy"),
                    minCloudCoverageForCloudy = reader.GetNotNullUInt32("MinCloudCoverageForCloudy")
                };
            }
        }
    }

    internal void Delete()
    {
        using IDBProvider provider = DataAccessManager.NewProjectProvider("del_NaturalLightOptimizerWeatherManager");
        provider.Add("@NaturalLightOptimizerId", this.NaturalLightOptimizerId);
        provider.ExecuteNonQuery();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        // Raises only when something is subscribed.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new(propertyName));
        }
    }
}
