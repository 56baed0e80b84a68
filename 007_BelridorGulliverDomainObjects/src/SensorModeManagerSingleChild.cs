/*
 * Holds the one SensorModeManager that belongs to a sensor. Fetch loads it from the database for
 * stored sensors, and SetNew creates a fresh one. CloneInternal copies this handler's settings
 * onto another sensor's handler and wraps that handler in a new holder.
 */
namespace Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

/// <summary>
/// Manages the interaction between a <see cref="SensorBase"/> and its child <see cref="SensorModeManager"/>.
/// </summary>
internal class SensorModeManagerSingleChild : DomainObjectSingleChildBase<SensorModeManager, SensorBase>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SensorModeManagerSingleChild"/> class.
    /// </summary>
    /// <param name="parent">
    /// The table parent.
    /// </param>
    /// <param name="defaultName">
    /// Default name of the table.
    /// </param>
    public SensorModeManagerSingleChild(SensorBase parent, string defaultName)
        : base(parent, defaultName)
    {
    }

    /// <summary>
    /// Fetches all children of the specified parent from the database.
    /// </summary>
    public override void Fetch()
    {
        // A sensor that has not been saved has no stored handler, so the query is skipped.
        if (!Owner.IsNew)
        {
            using (IDBProvider db = DataAccessManager.NewProjectProvider("Sel_SensorEventHandlerInParent"))
            {
                db.Add("@sensorId", new uint?(Owner.Id));
                IBelridorDataReader reader = db.ExecuteReader();
                while (reader.Read())
                {
                    // Cached instances are reused. If several rows come back, the last one read
                    // stays set.
                    SensorModeManager eventHandler = SensorModeManager.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Set(eventHandler);
                }
            }
        }
    }

    /// <summary>
    /// Sets a new <seealso cref="SensorModeManager"/>.
    /// </summary>
    public SensorModeManager SetNew()
    {
        SensorModeManager eventHandler = SensorModeManager.Create(DefaultName, Owner);
        Set(eventHandler);
        return eventHandler;
    }

    internal SensorModeManagerSingleChild CloneInternal(DomainObjectBase target)
    {
        SensorModeManagerSingleChild clonedSingleChild = null;
        // A target that is not a SensorBase gets no copy and the result is null.
        if (target is SensorBase targetSensor)
        {
            // Settings are copied onto the target sensor's existing handler, and no new handler is
            // created.
            this.Value.CopySingleChildProperty(targetSensor.SensorEventHandler);
            clonedSingleChild = new SensorModeManagerSingleChild(targetSensor, "SensorModeManagerSingleChild");
            clonedSingleChild.Set(targetSensor.SensorEventHandler);
        }

        return clonedSingleChild;
    }
}
