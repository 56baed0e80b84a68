/*
 * Loads the maximum number of enclosures allowed in a project for each enclosure type from the
 * SEL_EnclosureTypeMaxLimitInProject model query, and exposes the result as a read-only map keyed
 * by EnclosureType. The private constructor creates the map and then runs the fetch, so the map is
 * complete once construction returns. Nothing reloads it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// File that loads enclosure type MaxLimit in a project<br></br>
    /// <example>
    /// An example of how to use the <see cref="EnclosureTypeMaxLimitInProject"/> class (Singleton).
    /// <code>
    /// EnclosureTypeMaxLimitInProject.Instance.EnclosureMap
    /// </code>
    /// </example>
    /// </summary>
    public class EnclosureTypeMaxLimitInProject : Singleton<EnclosureTypeMaxLimitInProject>
    {
        private readonly Dictionary<EnclosureType, uint> enclosureMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnclosureTypeMaxLimitInProject"/> class.
        /// </summary>
        private EnclosureTypeMaxLimitInProject()
        {
            enclosureMap = new Dictionary<EnclosureType, uint>();
            DBFetch();
        }

        /// <summary>
        /// Enclosure Type Map
        /// </summary>
        public IReadOnlyDictionary<EnclosureType, uint> EnclosureMap
        {
            get
            {
                // Returns the live dictionary typed as read-only. A type with no row is absent
                // from the map rather than mapped to zero.
                return enclosureMap;
            }
        }

        /// <summary>
        /// Fetch from DB
        /// </summary>
        private void DBFetch()
        {
            using (var dbProvider = DataAccessManager.NewModelInfoProvider("SEL_EnclosureTypeMaxLimitInProject", true))
            {
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }
        }

        
        private void InitializeFromDatabase(IBelridorDataReader reader)
        {
            while (reader.Read())
            {
                EnclosureType enclosureType = (EnclosureType)reader.GetNotNullInt32("ENCLOSURETYPEID");
                uint maxNumberOfEnclosures = reader.GetNotNullUInt32("MAXNUMBEROFENCLOSURES");
                 
                // Dictionary.Add throws on a repeated ENCLOSURETYPEID, so duplicate rows abort
                // construction instead of overwriting an earlier limit.
                enclosureMap.Add(enclosureType, maxNumberOfEnclosures);
            }
        }
    }
}
