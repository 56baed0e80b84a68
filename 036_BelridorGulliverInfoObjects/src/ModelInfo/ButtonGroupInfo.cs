/*
 * Holds one button group row from the model database. Instances come either from Fetch by id or
 * from CreateNew on a reader already positioned on a row. Both check the controller's shared
 * ModelInfoObjectCache first and add any new instance, so repeated calls for one id return the
 * same object. InitializeFromDatabase fills the scalar fields once. The member buttons, the button
 * kit and the stand-alone QS templates are loaded on demand by separate queries, and the buttons
 * and kit are then kept in fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a ModelInfoBareComponentObject for a ButtonGroup.
    /// <para> A bare component object is a physical part contained within a spec sheet that has no
    /// footprint within the job file or on the engraving. </para>
    /// </summary>
    public class ButtonGroupInfo : ModelInfoBareComponentObjectBase
    {
        /// <summary>
        /// Null until GetButtonKitInfo finds a kit; once set, it is returned for every later call.
        /// </summary>
        private ButtonKitInfo buttonKitInfo;
        private ButtonGroupType buttonGroupType;
        /// <summary>
        /// Null until ButtonInfoList is first read; after that it holds the result of that single
        /// query for the object's lifetime.
        /// </summary>
        private List<ButtonInfo> buttonInfoList;
        private uint componentNumber;
        private int commMasterDeviceOffset;
        private LogicalButtonTypes logicalButtonTypes;
        private uint buttonGroupNumber;
        private bool isShadeColumn;
        private LastButtonPressRaiseLowerType lastButtonPressRLType;

        #region CTors

        /// <summary>
        /// Private, so instances come only from CreateNew and Fetch, which register them in the
        /// cache.
        /// </summary>
        private ButtonGroupInfo()
            :
            base(ModelInfoObjectType.ButtonGroupInfo)
        {
        }

        #endregion

        #region Properties
        public ButtonGroupType ButtonGroupType
        {
            get { return buttonGroupType; }
        }

        public ReadOnlyCollection<ButtonInfo> ButtonInfoList
        {
            get
            {
                // Only the first read queries the database. An empty result still leaves a
                // non-null empty list, so a group with no buttons does not query again.
                if (buttonInfoList == null)
                {
                    buttonInfoList = new List<ButtonInfo>();

                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_BtnGroupInfoBtnNumbers"))
                    {
                        dbProvider.Add("@ButtonGroupInfoID", Id);
                        IBelridorDataReader reader = dbProvider.ExecuteReader();

                        while (reader.Read())
                        {
                            // ButtonInfo.Fetch goes through the same object cache, so a button is
                            // the same instance wherever it is reached. Fetch returns null when
                            // the loaded object has no valid id, and that null is added to the
                            // list as it is.
                            buttonInfoList.Add(ButtonInfo.Fetch(reader.GetNotNullUInt32("ButtonInfoID")));
                        }
                    }
                }
                // AsReadOnly wraps the cached list rather than copying it, so callers cannot
                // change it but do see the same underlying list.
                return buttonInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns the number of the button group in the SPEC sheet.
        /// </summary>
        public uint ButtonGroupNumber
        {
            get { return buttonGroupNumber; }
        }

        public LastButtonPressRaiseLowerType LastButtonPressRLType
        {
            get { return lastButtonPressRLType; }
        }

        public uint ComponentNumber
        {
            get { return componentNumber; }
        }

        public int CommMasterDeviceOffset
        {
            get { return commMasterDeviceOffset; }
        }

        public bool IsShadeColumn
        {
            get { return isShadeColumn; }
        }

        public LogicalButtonTypes LogicalButtonTypes
        {
            get { return logicalButtonTypes; }
        }

        /// <summary>
        /// Gets the type of the component.
        /// </summary>
        /// <value>The type of the component.</value>
        public override ComponentType ComponentType
        {
            get { return ComponentType.ButtonGroup; }
        }

        #endregion

        #region Public Fetch Methods

        internal static ButtonGroupInfo CreateNew(IBelridorDataReader reader)
        {
            // The reader must be positioned on a row with a ButtonGroupInfoID. If that id is
            // already cached, the cached object is returned and the row's other columns are not
            // read.
            ButtonGroupInfo buttonGroupInfo = (ButtonGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonGroupInfo, reader.GetNotNullUInt32("ButtonGroupInfoID"));
            if (buttonGroupInfo == null)
            {
                buttonGroupInfo = new ButtonGroupInfo();
                buttonGroupInfo.InitializeFromDatabase(reader);

                ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonGroupInfo);
            }

            return buttonGroupInfo;
        }

        public static ButtonGroupInfo Fetch(uint id)
        {
            ButtonGroupInfo buttonGroupInfo = (ButtonGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonGroupInfo, id);
            if (buttonGroupInfo == null)
            {
                buttonGroupInfo = new ButtonGroupInfo();
                buttonGroupInfo.DBFetch(id);

                // When no row matched, the object is dropped, null is returned and nothing is
                // cached, so a later Fetch for the same id queries again.
                if (!buttonGroupInfo.HasValidId)
                {
                    buttonGroupInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonGroupInfo);
                }
            }

            return buttonGroupInfo;
        }

        #endregion

        #region Private Fetch Methods

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ButtonGroupInfo"))
            {
                dbProvider.Add("@ButtonGroupInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used. With no row, InitializeFromDatabase never runs and
                // Id is never set, which Fetch detects through HasValidId.
                if(reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Protected Overridable Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ButtonGroupInfoID");
            buttonGroupType = (ButtonGroupType)reader.GetNotNullUInt32("ButtonGroupTypeID");
            buttonGroupNumber = reader.GetNotNullUInt32("ButtonGroupNumber");
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            isShadeColumn = reader.GetBool("IsShadeColumn");
            // LogicalButtonTypes can be null in the row. That case is mapped to None before the
            // not-null read below is attempted.
            if (reader.GetUInt32("LogicalButtonTypes").IsNothing())
            {
                logicalButtonTypes = LogicalButtonTypes.None;
            }
            else
            {
                logicalButtonTypes = (LogicalButtonTypes)reader.GetNotNullUInt32("LogicalButtonTypes");
            }
            lastButtonPressRLType = (LastButtonPressRaiseLowerType)reader.GetNotNullUInt32("LastButtonPressRaiseLower");
            commMasterDeviceOffset = reader.GetNotNullInt32("CommMasterDeviceOffset");

        }

        #endregion

        #region Public Functionality

        /// <summary>
        /// Returns the ButtonKitInfo for this ButtonGroupInfo
        /// </summary>
        public ButtonKitInfo GetButtonKitInfo(ModelInfo modelInfo)
        {
            // Without a model there is no control station device to look up by, so null is
            // returned and nothing is cached.
            if (modelInfo == null)
            {
                return null;
            }

            // Once a kit has been found, it is returned for every later call, whatever modelInfo
            // is passed.
            if (buttonKitInfo.IsNothing())
            {
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_BUTTONKITINFOFORBTNGRPNMBR"))
                {
                    dbProvider.Add("@INPBUTTONGROUPNUMBER", ButtonGroupNumber);
                    // The kit is looked up by this group's number within the given model's control
                    // station device.
                    dbProvider.Add("@INPCONTROLSTATIONDEVICEINFOID", modelInfo.ControlStationDeviceInfo.Id);

                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // If several rows come back, each is fetched and the last one wins. If none
                    // come back, buttonKitInfo stays null and the query runs again on the next
                    // call.
                    while (reader.Read())
                    {
                        buttonKitInfo = ButtonKitInfo.Fetch(reader.GetNotNullUInt32("BUTTONKITINFOID"));
                    }
                }
            }

            return buttonKitInfo;
        }

        /// <summary>
        /// deviceClass may be null; null never equals DeviceClass_5aTQ, so in that case every
        /// template is returned.
        /// </summary>
        public List<StandAloneQSTemplateButtonGroupInfo> GetAllowableStandAloneQSTemplateInfos(DeviceClass? deviceClass)
        {
            var standAloneQSTemplates = StandAloneQSTemplateButtonGroupInfo.GetStandAloneQSTemplateButtonGroupInfos(this).ToList();
            if (deviceClass == DeviceClass.DeviceClass_5aTQ)
            {
                // For DeviceClass_5aTQ only top-level templates remain; any template with a parent
                // template is removed.
                standAloneQSTemplates.RemoveAll(tmpl => tmpl.ParentStandAloneQSTemplateButtonGroupInfo != null);
            }
            return standAloneQSTemplates;
        }
        #endregion
    }
}
