/*
 * Holds the single root Area of a project object and either loads it from the project database or
 * creates a fresh one. Fetch runs the stored procedure only for owners that are already saved and
 * takes the area from the first row it returns. SetNew creates a new area under the owner and
 * attaches it, using the name given or the default name.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///     This is the single root area child of an object in the System.
    /// </summary>
    [Serializable]
    internal class RootAreaSingleChild : DomainObjectSingleChildBase<Area, ProjectDomainObjectBase>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RootAreaSingleChild" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultName">Name of the default.</param>
        public RootAreaSingleChild(ProjectDomainObjectBase parent, String defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        ///     Fetches the root area of the owner from database.
        /// </summary>
        public override void Fetch()
        {
            //If this is not a new object (which requires data from file)
            if (!Owner.IsNew)
            {
                // Execute the stored procedure sel_AreasInObject for this object to get its root area
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AreasInObject"))
                {
                    // The owner's Id selects which object's areas the procedure returns.
                    dbProvider.Add("@ObjectID", Owner.Id);

                    try
                    {
                        var reader = dbProvider.ExecuteReader();
                        Owner.SuppressListChangedEvent = true;
                        // Only the first row is read; any further rows are ignored, and when there
                        // are no rows the root area stays unset.
                        if (reader.Read())
                        {
                            // The area instance already in the cache is reused when one exists, so
                            // every holder shares one object per area id.
                            Area childArea = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            Set(childArea);
                        }
                    }
                    catch (Exception)
                    {
                        // A failed read leaves the root area unset.
                    }
                    finally
                    {
                        // List-changed notifications on the owner are muted from before the area
                        // is set until after it, so loading the area does not report a user
                        // change.
                        Owner.SuppressListChangedEvent = false;
                    }
                }

                //No need to mark this area as old here. This is handled by caching framework.
                // CachingFramework maintains a flag whether an DomainObject is created new or got fetched from database.
                // If its created new, object will be created in DB else it will just be updated.
            }
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns></returns>
        public Area SetNew()
        {
            // DefaultName is the name that was passed to the constructor.
            return SetNew(DefaultName);
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public Area SetNew(string name)
        {
            //create the root area as a child of the owner.
            Area newArea = Area.Create(name, Owner);

            // The new area replaces any root area that was set before.
            Set(newArea);

            return newArea;
        }
    }
}
