/*
 * Holds a project's dimming curves and ensures that every curve definition in the model info is
 * present. Fetch loads the stored curves of a saved project through sel_DimCurvesInProject and
 * reuses cached objects. AddNew then creates a curve for each definition id the list still lacks,
 * so a new project receives one curve per definition.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    /// <summary>
    /// The dim curve list.
    /// </summary>
    internal class DimCurveList : DomainObjectListBase<DimCurve, Project>
    {
        #region Private Variables
        /// <summary>
        /// The Daylight Curve Id exclusion in the dimcurve list
        /// </summary>
        private const int DaylightCurveID = 4;
        #endregion Private Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DimCurveList"/> class.
        /// </summary>
        /// <param name="parent">
        /// the parent for the list.
        /// </param>
        /// <param name="listName">
        /// the name of the list.
        /// </param>
        public DimCurveList(Project parent, string listName) : base(parent, listName)
        {
        }
        #endregion Constructors

        #region Public Methods and Operators

        /// <summary>
        /// Gets the dim curve list from the database and then add missing Warm and Daylight Dimming curves
        /// </summary>
        public override void Fetch()
        {
            this.FetchDimCurveList(this.OwnerOfTheList.Id);
        }

        #endregion Public Methods and Operators
        /// <summary>
        /// Fetches DimCurveList from the database
        /// </summary>
        /// <param name="parentProjectId">
        /// owner project id
        /// </param>
        private void FetchDimCurveList(uint parentProjectId)
        {
            // if the project is not new fetch the list from db
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataManager = DataAccessManager.NewProjectProvider("sel_DimCurvesInProject"))
                {
                    dataManager.Add("@ProjectID", parentProjectId);
                    var reader = dataManager.ExecuteReader();
                    // The project's list-changed events are off while stored rows are added and
                    // are switched back on afterwards. The default curves added below are added
                    // with events on.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        var dimCurve = DimCurve.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Rows whose curve is registered as deleted come back null and are
                        // skipped.
                        if (dimCurve != null)
                        {
                            this.Add(dimCurve);
                        }
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
            // add missing Warm dimming curve and Daylight dimming curve
            foreach (var info in ModelInfoController.GetController().DimCurveDefinitionInfos)
            {
                // add missing default Warm and Daylight dimming curves
                if (!this.Any(curve => curve.DimCurveInfo.Id == info.Id))
                {
                    this.AddNew(info);
                }
            }
        }

        #region Internal Methods and Operators

        internal DimCurve AddNew(DimCurveDefinitionInfo info)
        {
            // Create throws when the project is null, and the new curve takes its name from the
            // definition's id.
            var dimCurve = DimCurve.Create(info, this.OwnerOfTheList);
            this.Add(dimCurve);
            return dimCurve;
        }
        #endregion Internal Methods and Operators
    }
}
