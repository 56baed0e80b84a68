/*
 * Defines change-argument types for power panel and QS panel properties, and QSPanelSolution,
 * which builds itself from one catalogue DataRow. The constructor copies the row's ids, breaker,
 * size, type, feed, module-limit and voltage-list columns into properties. It then runs three
 * loading steps in a fixed order: it reads the panel's position types from the database, derives
 * the component lists from those position types, and asks a calculator singleton for breaker
 * options. Equality and hashing depend only on QSPanelInfoId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Holds one change as the property that changed plus its new and old values boxed as object; a
    /// default instance reports BreakerSize, the first member, with both values null.
    /// </summary>
    public struct PowerPanelPropertyChangeArguments
    {
        #region Local Variables
        PowerPanelProperty changedProperty;
        Object newValueForChangedProperty;
        Object oldValueForChangedProperty;
        #endregion

        #region Public Properties
        public PowerPanelProperty ChangedProperty
        {
            get 
            {
                return this.changedProperty; 
            }
        }

        public Object NewValueForChangedProperty
        {
            get 
            {
                return this.newValueForChangedProperty; 
            }
        }

        public Object OldValueForChangedProperty
        {
            get 
            {
                return this.oldValueForChangedProperty; 
            }
        }
        #endregion

        #region Constructors
        public PowerPanelPropertyChangeArguments(PowerPanelProperty propertyChanged, Object newValue, Object oldValue)
        {
            this.changedProperty = propertyChanged;
            this.newValueForChangedProperty = newValue;
            this.oldValueForChangedProperty = oldValue;
        }
        #endregion
    }

    /// <summary>
    /// Has the same shape as PowerPanelPropertyChangeArguments, but as a class it is passed by
    /// reference and can be null.
    /// </summary>
    public class QSPanelPropertyChangeArguments
    {
        #region Local Variables
        QSPanelProperty changedProperty;
        Object newValueForChangedProperty;
        Object oldValueForChangedProperty;
        #endregion

        #region Public Properties
        public QSPanelProperty ChangedProperty
        {
            get
            {
                return this.changedProperty;
            }
        }

        public Object NewValueForChangedProperty
        {
            get
            {
                return this.newValueForChangedProperty;
            }
        }

        public Object OldValueForChangedProperty
        {
            get
            {
                return this.oldValueForChangedProperty;
            }
        }
        #endregion

        #region Constructors
        public QSPanelPropertyChangeArguments(QSPanelProperty propertyChanged, Object newValue, Object oldValue)
        {
            this.changedProperty = propertyChanged;
            this.newValueForChangedProperty = newValue;
            this.oldValueForChangedProperty = oldValue;
        }
        #endregion
    }
    public class QSPanelSolution
    {
        #region Constants
        internal const string QSPanelInfoIDColumn = "QSPANELINFOID";
        internal const string ModelInfoIDColumn = "MODELINFOID";
        internal const string VoltageListSupportedColumn = "VOLTAGELISTSUPPORTED";
        internal const string BreakerSizeColumn = "BreakerSize";
        internal const string PanelBreakerTypeColumn = "PanelBreakerType";
        internal const string FeedTypeColumn = "FeedType";
        internal const string PanelSizeColumn = "PanelSize";
        internal const string PanelTypeColumn = "PanelType";
        internal const string IsObsoleteColumn = "IsObsolete";
        internal const string MaximumModuleCountColumn = "MaximumModuleCount";

        #endregion

        #region Local Variables
        /// <summary>
        /// These three fields are filled only by the Update methods run from InitializeMyself; an
        /// instance made through the private constructor keeps them null.
        /// </summary>
        private IList<ModelInfo> availableComponents = null;
        private IList<BreakerSizeBreakerTypeAndFeedType> availableBreakerSize = null;

        private List<PanelPositionTypeCompatibleModelInfo> positionTypeAndCompatibleComponent = null;
        #endregion

        #region Public Properties

        /// <summary>
        /// This is the only value Equals and GetHashCode compare.
        /// </summary>
        public int QSPanelInfoId { get; set; }

        public uint ModelInfoId { get; set; }
        public string ModelNumber { get; set; }
        public int SupportedVoltage { get; set; }

        public int BreakerSize { get; set; }
        public PanelBreakerType PanelBreakerType { get; set; }
        public PowerPanelSize PanelSize { get; set; }
        public bool HasCircuitBreaker { get; set; }

        /// <summary>
        /// Built from ModelInfoController's VoltageInfos entry for SupportedVoltage, with each
        /// entry cast to int and wrapped read-only.
        /// </summary>
        public ReadOnlyCollection<int> VoltagesSupportedByPowerPanel { get; set; }

        public PowerPanelFeedType FeedType { get; set; }
        public PowerPanelFeed PowerPanelFeed { get; set; }

        public AthenaDinPanelType PanelType { get; set; }

        public List<QSPanelPositionTypeInfo> QSPanelPositionTypeInfos { get; set; }

        public IList<ModelInfo> AvailableComponents
        {
            get { return this.availableComponents; }
        }
        public List<PanelPositionTypeCompatibleModelInfo> PositionTypeAndCompatibleComponent
        {
            get { return this.positionTypeAndCompatibleComponent; }
        }

        public IList<BreakerSizeBreakerTypeAndFeedType> AvailableBreakerSize
        {
            get { return this.availableBreakerSize; }
        }

        public int MaximumModuleCount { get; set; }

        public int ControlModuleCount { get; set; }

        public int DinModuleCount { get; set; }




        /// <summary>
        /// For the CircuitBreakerUSLine feed this returns one fixed localized string and ignores
        /// size and breaker type. Otherwise it formats the BreakerOption string with BreakerSize,
        /// the breaker type's description and the feed type's value string, so a size of 20 fills
        /// the first placeholder with 20.
        /// </summary>
        public string BreakerOptionDescription
        {
            get
            {
                return (this.FeedType == PowerPanelFeedType.CircuitBreakerUSLine) ?
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CircuitBreakerLine) :
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BreakerOption, this.BreakerSize, this.PanelBreakerType.GetDescription(), BelridorEnum.GetValueString(this.FeedType));
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every property and list unset, because none of the loading steps run.
        /// </summary>
        private QSPanelSolution()
        {
        }

        public QSPanelSolution(DataRow dataRow)
        {
            this.InitializeMyself(dataRow);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The non-nullable Field&lt;int&gt; reads throw if their columns hold DBNull. Panel size,
        /// panel type and feed type are read as int? instead, so a null there becomes 0 before the
        /// enum cast.
        /// </summary>
        void InitializeMyself(DataRow row)
        {
            this.QSPanelInfoId = row.Field<int>(QSPanelInfoIDColumn);
            // The column holds an int, which is cast to uint to match the ModelInfoId property
            // type.
            this.ModelInfoId = (uint)row.Field<int>(ModelInfoIDColumn);

            this.BreakerSize = row.Field<int>(BreakerSizeColumn);
            this.PanelBreakerType = (PanelBreakerType)row.Field<int>(PanelBreakerTypeColumn);
            this.PanelSize = (PowerPanelSize)(row.Field<int?>(PanelSizeColumn) == null ? 0 : row.Field<int?>(PanelSizeColumn).Value);
            this.PanelType = (AthenaDinPanelType)(row.Field<int?>(PanelTypeColumn) == null ? 0 : row.Field<int?>(PanelTypeColumn).Value);
            this.FeedType = (PowerPanelFeedType)(row.Field<int?>(FeedTypeColumn) == null ? 0 : row.Field<int?>(FeedTypeColumn).Value);
            this.MaximumModuleCount = row.Field<int>(MaximumModuleCountColumn);

            int voltages = row.Field<int>(VoltageListSupportedColumn);
            this.SupportedVoltage = voltages;
            this.VoltagesSupportedByPowerPanel = ModelInfoController.GetController().VoltageInfos[(uint)voltages].Select(voltage => (int)voltage).ToList().AsReadOnly();
            // Must come before UpdateAvailableComponents, which reads the QSPanelPositionTypeInfos
            // list built here.
            UpdateQSPanelPositionTypeInfo(this);
            UpdateAvailableComponents();
            // Uses ModelInfoId, so it depends only on the id columns read above.
            UpdateAvailableBreakerSize();
        }

        /// <summary>
        /// Two solutions are equal when their QSPanelInfoId values match, even if every other
        /// property differs; any object that is not a QSPanelSolution compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            QSPanelSolution solution = obj as QSPanelSolution;

            return solution != null && this.QSPanelInfoId == solution.QSPanelInfoId;
        }

        /// <summary>
        /// Hashes the same single field that Equals compares, so equal solutions always share a
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.QSPanelInfoId.GetHashCode();
        }



        /// <summary>
        /// Starts from a fresh list, so a repeated call replaces earlier results instead of
        /// appending to them. Each row from the stored procedure supplies a QSPanelPositionTypeID,
        /// and each of those is loaded through its own Fetch call, in reader order.
        /// </summary>
        private void UpdateQSPanelPositionTypeInfo(QSPanelSolution solution)
        {
            solution.QSPanelPositionTypeInfos = new List<QSPanelPositionTypeInfo>();
            using(IDBProvider modelInfoDataProvider =  DataAccessManager.NewModelInfoProvider("SEL_QSPanelPositionTypeInfoForQSPanelInfo", true))
            {
               modelInfoDataProvider.Add("@INPQSPANELINFOID", (int?)solution.QSPanelInfoId);
               IBelridorDataReader reader = modelInfoDataProvider.ExecuteReader();

               while (reader.Read())
               {
                   QSPanelPositionTypeInfo qsPanelPositionTypeInfo = QSPanelPositionTypeInfo.Fetch(reader.GetNotNullUInt32("QSPanelPositionTypeID"));
                   solution.QSPanelPositionTypeInfos.Add(qsPanelPositionTypeInfo);
               }
           }
        }

        /// <summary>
        /// Builds two results from the position types. One is the union of every position type's
        /// ModelInfos. The other is the list of compatible entries that pass three checks: the
        /// model's feature flag is enabled, the entry is not already in the list by its own Equals,
        /// and ProductInfoHelper allows the model in the project from Project.Fetch().
        /// Project.Fetch() is called again for each candidate that passes the first two checks.
        /// </summary>
        private void UpdateAvailableComponents()
        {
            List<ModelInfo> resultModelInfos = new List<ModelInfo>();
            this.positionTypeAndCompatibleComponent = new List<PanelPositionTypeCompatibleModelInfo>();
            // When there are no position types, availableComponents becomes an empty list rather
            // than null, and the compatible list stays empty.
            if (QSPanelPositionTypeInfos != null)
            {
                this.QSPanelPositionTypeInfos.ForEach(item =>
                {
                    resultModelInfos.AddRange(item.ModelInfos);
                    item.CompatibleModelInfo.ToList().ForEach(info =>
                    {
                        ModelInfo modelInfo = info.ModelInfo;
                        if ((modelInfo.IsFeatureFlagEnabled) && (!this.positionTypeAndCompatibleComponent.Contains(info)) &&
                             (ProductInfoHelper.IsModelInfoAllowedInProject(modelInfo, Project.Fetch())))
                        {
                            this.positionTypeAndCompatibleComponent.Add(info);
                        }
                    });
                });

                // Removes duplicates by ModelInfo equality and sorts by Id; for example, ids 7, 3,
                // 7 become 3, 7. The compatible list is not sorted and keeps its insertion order.
                resultModelInfos = resultModelInfos.Distinct().OrderBy(item => item.Id).ToList();
            }

            this.availableComponents = resultModelInfos;
        }

        /// <summary>
        /// Stores whatever the calculator returns for this ModelInfoId without copying or filtering
        /// it.
        /// </summary>
        private void UpdateAvailableBreakerSize()
        {
            this.availableBreakerSize = Singleton<QSPanelSolutionCalculator>.Instance
                          .GetBreakerSizeBreakerTypeAndFeedTypeForPanel(this.ModelInfoId);
        }


        #endregion

    }
}
