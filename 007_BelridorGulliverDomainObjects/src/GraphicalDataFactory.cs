/*
 * Creates, loads and looks up the graphical data of switch legs. New data is made only for linear
 * switch legs whose fixtures all support cables. Stored data is read as JSON into
 * OblaniaLoadGraphicalData and linked back to its domain object. Lookups for fixture assignments
 * go through the parent switch leg.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Newtonsoft.Json;

    /// <summary>
    /// A factory for validating different types of devices and creating graphical data objects.
    /// </summary>
    public static class GraphicalDataFactory
    {
        /// <summary>
        /// Creates a new graphical data object.
        /// </summary>
        /// <param name="projectDomainObjectBase">The project domain object base.</param>
        /// <returns>
        /// Newly created graphical data object.
        /// </returns>
        public static IGraphicalData CreateNewGraphicalData(ProjectDomainObjectBase projectDomainObjectBase)
        {
            IGraphicalData oblaniaLoadGraphicalData = null;

            // Any object other than a qualifying switch leg gets null.
            if (projectDomainObjectBase.ObjectType == ObjectType.SwitchLeg)
            {
                SwitchLeg switchLeg = projectDomainObjectBase as SwitchLeg;

                if (switchLeg.LoadType.IsOblaniaLinear())
                {
                    // All returns true for an empty sequence, so a linear leg with no assigned
                    // fixtures also gets graphical data.
                    if (switchLeg.AssignedFixture.All(fixture => fixture.FixtureProductType.DoesSupportCables()))
                    {
                        oblaniaLoadGraphicalData = new OblaniaLoadGraphicalData(projectDomainObjectBase);
                    }
                }
            }

            return oblaniaLoadGraphicalData;
        }

        /// <summary>
        /// Fetches the graphical data.
        /// </summary>
        /// <param name="projectDomainObjectBase">The project domain object base.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>
        /// The requested graphical data.
        /// </returns>
        public static IGraphicalData FetchGraphicalData(ProjectDomainObjectBase projectDomainObjectBase, IBelridorDataReader reader)
        {
            IGraphicalData graphicalData = null;
            // Returns null when the row has no GraphicalData column, which leaves the result null.
            string jsonData = reader.GetStringIfFieldNameExists("GraphicalData");

            if (jsonData != null)
            {
                try
                {
                    // Stored data is always deserialized as OblaniaLoadGraphicalData, whatever
                    // object it belongs to.
                    graphicalData = JsonConvert.DeserializeObject<OblaniaLoadGraphicalData>(jsonData);
                    // The association is set after deserialization so the data points at the
                    // object that is loading it.
                    if (graphicalData != null)
                    {
                        graphicalData.AssociatedDomainObject = projectDomainObjectBase;
                    }
                }
                catch (JsonException)
                {
                    // Invalid json data will be discarded and will return null as return  value.
                }
            }

            return graphicalData;
        }

        /// <summary>
        /// Gets the graphical data.
        /// </summary>
        /// <param name="projectDomainObjectBase">The project domain object base.</param>
        /// <returns>Graphical data object if present.</returns>
        public static IGraphicalData GetGraphicalData(ProjectDomainObjectBase projectDomainObjectBase)
        {
            if (projectDomainObjectBase is SwitchLeg switchLeg)
            {
                return switchLeg.GraphicalData;
            }

            if (projectDomainObjectBase is SwitchLegFixtureAssignment switchLegFixtureAssignment)
            {
                // A fixture assignment has no graphical data of its own; it returns its parent's,
                // and the cast expects that parent to be a SwitchLeg.
                return ((SwitchLeg)switchLegFixtureAssignment.BelridorParent).GraphicalData;
            }

            return null;
        }
    }
}
