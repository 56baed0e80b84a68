/*
 * Holds the single control station owned by a cloud container. Fetch reads it from the project
 * database for a saved container, using the same stored procedure and parent-id parameter as the
 * area list. SetNew creates a station with the default name and sets it as the child.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This class represents Control station single child.
/// </summary>
internal class ControlStationSingleChild : DomainObjectSingleChildBase<ControlStation, CloudContainer>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ControlStationSingleChild"/> class.
    /// </summary>
    /// <param name="parent">The parent cloud container.</param>
    /// <param name="defaultName">The default name.</param>
    public ControlStationSingleChild(CloudContainer parent, string defaultName)
        : base(parent, defaultName)
    {
    }

    #endregion

    #region IBelridorDataProvider Members

    /// <summary>
    /// Fetches control station.
    /// </summary>
    public override void Fetch()
    {
        // A new, unsaved container has nothing stored, so no query runs.
        if (Owner.IsNew == false)
        {
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_ControlStationsInParent"))
            {
                dataProvider.Add("@ParentID", Owner.Id);

                var reader = dataProvider.ExecuteReader();
                // Owner events stay suppressed while each returned row is passed to Set in turn.
                Owner.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    // If an instance for the row is already cached, it is reused instead of built
                    // again.
                    ControlStation controlStation = ControlStation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Set(controlStation);
                }

                Owner.SuppressListChangedEvent = false;
            }
        }
    }

    #endregion

    #region IDomainObjectList<T> Members

    /// <summary>
    /// Sets the new control station. This method will be called from the client.
    /// </summary>
    public ControlStation SetNew()
    {
        ControlStation instance = ControlStation.Create(DefaultName, Owner);
        Set(instance);
        return instance;
    }

    #endregion
}
