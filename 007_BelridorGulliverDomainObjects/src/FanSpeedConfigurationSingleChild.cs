/*
 * Manages the single fan speed configuration child of a control station device. Saved owners load
 * it with the `sel_FanSpeedConfigurationInDevice` procedure, which goes through the shared cache.
 * Alternatively, a fresh, uncached configuration is built from the default name and either set or
 * replaced as the child.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Holds the fan speed configuration of a control station device.
/// </summary>
internal class FanSpeedConfigurationSingleChild : DomainObjectSingleChildBase<FanSpeedConfiguration, ControlStationDevice>
{
    public FanSpeedConfigurationSingleChild(ControlStationDevice parent, string defaultName)
        : base(parent, defaultName)
    {
    }

    public override void Fetch()
    {
        // A new owner has no stored row yet, so the query is skipped and the child stays unset.
        if (!Owner.IsNew)
        {
            using (IDBProvider accessor = DataAccessManager.NewProjectProvider("sel_FanSpeedConfigurationInDevice"))
            {
                accessor.Add("@ParentId", Owner.Id);
                IBelridorDataReader reader = accessor.ExecuteReader();
                // List-change events are held back while the child is attached. Only the first row
                // is used, and with no row nothing is set.
                Owner.SuppressListChangedEvent = true;

                if (reader.Read())
                {
                    FanSpeedConfiguration fanSpeedConfiguration = FanSpeedConfiguration.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    base.Set(fanSpeedConfiguration);
                }
                Owner.SuppressListChangedEvent = false;
            }
        }
    }

    /// <summary>
    /// Creates a new child and replaces the child with the new instance.
    /// </summary>
    public FanSpeedConfiguration SetNew()
    {
        // The instance is made through `Create`, so it gets the default speeds and is not cached.
        FanSpeedConfiguration fanSpeedConfiguration = FanSpeedConfiguration.Create(DefaultName, Owner);

        //Replace the child
        Set(fanSpeedConfiguration);

        return fanSpeedConfiguration;
    }

    /// <summary>
    /// Creates a new child and replaces the child with the new instance in single child.
    /// </summary>
    public FanSpeedConfiguration ReplaceNew()
    {
        // Builds the configuration the same way as `SetNew`, but attaches it with `Replace` rather
        // than `Set`.
        FanSpeedConfiguration fanSpeedConfiguration = FanSpeedConfiguration.Create(DefaultName, Owner);

        //Replace the child
        Replace(fanSpeedConfiguration);

        return fanSpeedConfiguration;
    }
}
