/*
 * Describes one model placed at a numbered position inside a container model, built from a
 * database row through CreateNew. The row gives the container id, the held model id, the position
 * and a name key. The name is resolved at once through the I18N reader, and a lookup failure is
 * reported and leaves Name null. The held model and this placement's link assignments are loaded
 * lazily on first access and cached after that. The assignments come from a query keyed by the
 * container id and this position, and each result row becomes an assignment object.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Contains Model Info
    /// </summary>
    /// <remarks>
    /// Provides information about contained models and the links used to connect them
    /// </remarks>
    public class ContainedModelInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables
        /// <summary>
        /// Null until ContainedModelInfoLinkNodeContainedLinkAssignmentList is first read; after
        /// that the same list is returned and the query is not run again.
        /// </summary>
        private List<ContainedModelInfoLinkNodeContainedLinkAssignmentInfo> containedModelInfoLinkNodeContainedLinkAssignmentList;
        /// <summary>
        /// Resolved from heldModelInfoId through the controller on first access.
        /// </summary>
        private ModelInfo heldModelInfo = null;
        private uint heldModelInfoId;
        private uint position;
        #endregion

        /// <summary>
        /// Private, so instances come only from CreateNew, which fills every field from the reader.
        /// </summary>
        private ContainedModelInfo()
            : base(ModelInfoObjectType.ContainedModelInfo)
        {
        }

        #region Public Properties
        public ReadOnlyCollection<ContainedModelInfoLinkNodeContainedLinkAssignmentInfo> ContainedModelInfoLinkNodeContainedLinkAssignmentList
        {
            get
            {
                // An empty query result still leaves a non-null empty list, so a placement with no
                // assignments is not queried again.
                if (containedModelInfoLinkNodeContainedLinkAssignmentList == null)
                {
                    containedModelInfoLinkNodeContainedLinkAssignmentList = new List<ContainedModelInfoLinkNodeContainedLinkAssignmentInfo>();

                    using (IDBProvider queryProvider = DataAccessManager.NewModelInfoProvider("sel_ContainedMdlLnkInfoAsnmt", true))
                    {
                        // The container id and position together identify this placement, because
                        // one container can hold several models.
                        queryProvider.Add("@InpModelInfoID_ContainerModel", ContainerModelInfo.Id);
                        queryProvider.Add("@Position", position);

                        IBelridorDataReader reader = queryProvider.ExecuteReader();

                        while (reader.Read())
                        {
                            containedModelInfoLinkNodeContainedLinkAssignmentList.Add(ContainedModelInfoLinkNodeContainedLinkAssignmentInfo.CreateNew(reader));
                        }
                    }
                }

                // Wrapping the list as read-only keeps callers from changing the cached list.
                return containedModelInfoLinkNodeContainedLinkAssignmentList.AsReadOnly();
            }
        }

        /// <summary>
        /// The container is the ModelInfo that InitializeFromDatabase sets through SetModelInfo.
        /// </summary>
        public ModelInfo ContainerModelInfo => ModelInfo;

        public ModelInfo HeldModelInfo
        {
            get
            {
                // If the controller returns null, the lookup runs again on every access.
                if (heldModelInfo == null)
                {
                    heldModelInfo = ModelInfoController.GetController().GetModelInfo(heldModelInfoId);
                }

                return heldModelInfo;
            }
        }

        public uint Position
        {
            get { return position; }
        }

        public string Name { get; private set; }

        #endregion

        #region Internal Methods

        internal static ContainedModelInfo CreateNew(IBelridorDataReader reader)
        {
            ContainedModelInfo containedModelInfo = new ContainedModelInfo();

            containedModelInfo.InitializeFromDatabase(reader);

            return containedModelInfo;
        }

        #endregion

        #region Protected Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Reads non-null columns only; Position is the key used later to find this placement's
            // assignments.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID_ContainerModel"));
            heldModelInfoId = reader.GetNotNullUInt32("ModelInfoID_ContainedModel");
            position = reader.GetNotNullUInt32("Position");
            InitializeName(reader);
        }

        private void InitializeName(IBelridorDataReader reader)
        {
            I18NStringKey key = reader.GetI18NStringKey("NameStringKey", "NameStringId");
            // A row without a name key leaves Name null.
            if (key == null) return;
            try
            {
                Name = BelridorI18NReader.GetReader().GetInstance().GetString(key);
            }
            catch (Exception ex)
            {
                // The failure is passed to ExceptionProcessor and not rethrown, so the object is
                // still created, with a null Name.
                ExceptionProcessor.ProcessException($"Unable to find name string with StringKey={key}", ex);
            }
        }
        #endregion
    }
}
