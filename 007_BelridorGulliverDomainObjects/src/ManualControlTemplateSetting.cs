/*
 * Holds one keypad setting that belongs to a room template: a control type and a button-group
 * layout object. New settings come from the factory methods. Stored ones come from FetchInternal,
 * which checks the delete list and the cache before reading a row, so each id maps to one cached
 * object. Property changes go through SetPropertyInternal: a new control type recomputes the
 * layout, and a new layout makes the parent template recheck its assigned areas. WriteProperties
 * writes out the state for saving, and the Get and Can methods ask ManualControlFunctionCalculator
 * what the current type and layout allow.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ManualControlTemplateSetting : ProjectDomainObjectBase
    {
        private ManualControlType controlType;
        private StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo;

        #region Constructors
        /// <summary>
        /// Used only when loading. DBFetch or InitializeFromDatabase fills in the fields
        /// afterwards.
        /// </summary>
        private ManualControlTemplateSetting()
        {
            this.ObjectType = ObjectType.ManualControlTemplateSetting;
        }

        private ManualControlTemplateSetting(string name, AreaTemplate belridorParent, ManualControlType controlType, AreaControlFunctionType functionType)
            : base(ObjectType.ManualControlTemplateSetting, name, belridorParent)
        {
            this.controlType = controlType;
            // Lights is tested first, so a function type with both flags gets the first lights
            // layout. With neither flag the layout stays null, and the Get and Can methods, which
            // read its properties, need one assigned.
            if ((functionType & AreaControlFunctionType.ManualLightFunction) > 0)
            {
                this.standAloneQSTemplateButtonGroupInfo = ManualControlFunctionCalculator.StandAloneQSTemplateButtonGroupInfosForLights[0];
            }
            else if ((functionType & AreaControlFunctionType.ManualShadeFunction) > 0)
            {
                this.standAloneQSTemplateButtonGroupInfo = ManualControlFunctionCalculator.StandAloneQSTemplateButtonGroupInfosForShades[0];
            }
        }

        private ManualControlTemplateSetting(string name, AreaTemplate belridorParent, ManualControlType controlType, StandAloneQSTemplateButtonGroupInfo templateButtonGroupInfo)
            : base(ObjectType.ManualControlTemplateSetting, name, belridorParent)
        {
            this.controlType = controlType;
            // The layout is stored as given. IsCloneOfInternal compares layouts by reference, so a
            // clone built this way must share this exact object.
            this.standAloneQSTemplateButtonGroupInfo = templateButtonGroupInfo;
        }

        #endregion

        #region Properties
        public ManualControlType ControlType
        {
            get { return this.controlType; }
            set
            {
                // The field is not assigned here. Among the setters, only SetPropertyInternal
                // writes it, after the business-rule check.
                this.SetProperty("ControlType", value);
                
            }
        }

        public StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
        {
            get { return this.standAloneQSTemplateButtonGroupInfo; }
            set
            {
                this.SetProperty("StandAloneQSTemplateButtonGroupInfo", value);
            }
        }
        #endregion

        #region Static Fetch Methods
        static private uint GetManualControlTemplateSettingIdFromReader(IBelridorDataReader reader)
        {
            // .Value assumes the column is not null, so a null id throws instead of giving zero.
            return reader.GetUInt32("ManualCtrlTmpltSettingId").Value;
        }

        static private ManualControlTemplateSetting FetchInternal(uint id, IBelridorDataReader reader)
        {
            //Check if the object/relationship has been deleted	
            if (DeleteManager.IsContained(ObjectType.ManualControlTemplateSetting, id))
            {
                // Deleted ids get null before the cache is checked, so a deleted object that is
                // still cached is never returned.
                return null;
            }

            // A cached instance is returned as it is, even when a reader row is supplied, and the
            // row's values are not applied to it.
            ManualControlTemplateSetting operation = Cache.GetCache().Get(ObjectType.ManualControlTemplateSetting, id) as ManualControlTemplateSetting;
            if (operation == null)
            {
                operation = new ManualControlTemplateSetting();
                // With no reader the row is queried by id. With a reader, its current row is used,
                // which is how the bulk loaders feed rows in.
                if (reader == null)
                {
                    operation.DBFetch(id);
                }
                else
                {
                    operation.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(operation);
        }
        #endregion
        #region internal Factory Methods
        internal static ManualControlTemplateSetting Create(string name, AreaTemplate belridorParent, ManualControlType manualControlType, AreaControlFunctionType functionType)
        {
            return new ManualControlTemplateSetting(name, belridorParent, manualControlType, functionType);
        }

        internal static ManualControlTemplateSetting Create(string name, AreaTemplate belridorParent, ManualControlType manualControlType, StandAloneQSTemplateButtonGroupInfo templateButtonGroupInfo)
        {
            return new ManualControlTemplateSetting(name, belridorParent, manualControlType, templateButtonGroupInfo);
        }

        //This can be converted as a  "Fetch operation based on reader part only when used in Parent Children relationship.
        internal static ManualControlTemplateSetting CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetManualControlTemplateSettingIdFromReader(reader), reader);
        }
        #endregion

        #region public fetch method
        /// <summary>
        /// Fetches a ManualControlTemplateSetting.  Will return null if the ManualControlTemplateSetting has been deleted.
        /// </summary>
        /// <param name="id">The ID of the ManualControlTemplateSetting to fetch.</param>
        /// <returns>A ManualControlTemplateSetting populated from the database or null if the ManualControlTemplateSetting has been deleted.</returns>
        static public ManualControlTemplateSetting Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        #endregion

        #region internal Fetch method
        /// create an object from the database
        protected void DBFetch(uint id)
        {
            uint inpManualCtrlTmpltSettingId = id;

            // Runs sel_ManualCtrlTmpltSetting for the single id. If no row comes back, the object
            // keeps its default field values.
            using (IDBProvider dataService = DataAccessManager.NewProjectProvider("sel_ManualCtrlTmpltSetting"))
            {
                dataService.Add("@InpManualCtrlTmpltSettingId", inpManualCtrlTmpltSettingId);
                IBelridorDataReader reader = dataService.ExecuteReader();
                //Move reader to first position
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region Initialize from database
        /// <summary>
        /// Fill out all the properties
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Event suppression covers the whole load and is lifted only after the object has been
            // cached.
            SuppressEvent = true;
            id = GetManualControlTemplateSettingIdFromReader(reader);
            //Using the ones with default values in case to protect against nulls
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            // These four template columns are read with .Value, so each must be non-null in the
            // row, unlike the GetNotNull reads.
            this.templateID = reader.GetUInt32("TemplateID").Value;
            this.templateUsedID = reader.GetUInt32("TemplateUsedID").Value;
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID").Value;
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber").Value;
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            SortOrder = reader.GetNotNullInt32("SortOrder");
            // The control type is read as a byte and cast to the enum, while WriteProperties
            // writes it as an int.
            this.controlType = (ManualControlType)reader.GetByte("ControlType");
            // The layout is looked up by its id through its own Fetch, not built from this row.
            this.standAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(reader.GetUInt32("StndAlnQSTmplBtnGrpInfoId").Value);
            // The parent is passed as a lazy reference made from the parent id and
            // AreaTemplate.Fetch, instead of being fetched here.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));
            
            // MarkOld runs before caching. Once the object is cached, later FetchInternal calls
            // for this id return this instance.
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }
        #endregion

        #region Delete methods

        protected override void DeleteDescendants()
        {
            //there's no children
        }
        #endregion

        #region Clone methods
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ManualControlTemplateSetting cloneManualControlTemplateSetting = null;
            
            // Only an AreaTemplate parent produces a clone, and any other parent returns null. The
            // parent's AddNewManualControlTemplateSetting builds the clone with this control type
            // and this same layout object.
            if (parent is AreaTemplate)
            {
                cloneManualControlTemplateSetting = ((AreaTemplate)parent).AddNewManualControlTemplateSetting(this.ControlType, this.StandAloneQSTemplateButtonGroupInfo);    
            }

            return cloneManualControlTemplateSetting;
        }
        #endregion

        #region IsCloneOf methods

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The cast assumes the candidate is a ManualControlTemplateSetting, and any other type
            // throws InvalidCastException.
            ManualControlTemplateSetting cloneAreaManualControlTemplateSetting = (ManualControlTemplateSetting)cloneDomainObject;

            // Make sure all the properties match
            if (cloneAreaManualControlTemplateSetting.ControlType != this.ControlType)
            {
                return false;
            }

            // The layouts must be the same object, which matches CloneInternal passing this
            // instance's layout unchanged.
            if (!ReferenceEquals(cloneAreaManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo, this.StandAloneQSTemplateButtonGroupInfo))
            {
                return false;
            }

            return true;
        }
        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules check the proposed value before any field changes, for every property
            // name, including those handed to the base.
            BusinessRuleManager.GetInstance().PreValidate((Type)this.GetType(), this, propertyName, propertyValue);
            Object oldValue;
            switch (propertyName)
            {
                case "ControlType":
                    oldValue = this.controlType;
                    ManualControlType newControlType = (ManualControlType)propertyValue;
                    // Setting the same control type changes nothing, raises nothing and still
                    // returns the current value as the old value.
                    if (this.controlType != newControlType)
                    {
                        // The field is updated before the layout is recomputed, because
                        // UpdateStandAloneQSTemplateButtonGroupInfo reads ControlType.
                        this.controlType = newControlType;
                        this.UpdateStandAloneQSTemplateButtonGroupInfo(new ManualControlSettingsPropertyChangedArguement("ControlType", newControlType));
                        this.RaisePropertyChangeAndMarkDirty("ControlType");
                    }
                    break;
                case "StandAloneQSTemplateButtonGroupInfo":
                    oldValue = this.standAloneQSTemplateButtonGroupInfo;
                    StandAloneQSTemplateButtonGroupInfo newTemplateButtonInfo = (StandAloneQSTemplateButtonGroupInfo)propertyValue;
                    if (!ReferenceEquals(this.standAloneQSTemplateButtonGroupInfo, newTemplateButtonInfo))
                    {
                        this.standAloneQSTemplateButtonGroupInfo = newTemplateButtonInfo;

                        // The new layout must not be null, because its FunctionType is read here.
                        // Its area item type tells the parent template which assigned areas to
                        // recheck, and the cast requires the parent to be an AreaTemplate.
                        AreaItemType itemType = AreaItemTypeHelperMethods.GetAreaItemTypeForManualControlFunctionType(standAloneQSTemplateButtonGroupInfo.FunctionType);
                        ((AreaTemplate)this.BelridorParent).ValidateAssignedAreas(itemType);

                        this.RaisePropertyChangeAndMarkDirty("StandAloneQSTemplateButtonGroupInfo");
                    }
                    break;
                default:
                    // Any other property name goes to the base, and the base's return value is
                    // passed back as the old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        #region WriteProperties

        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written. A deleted setting writes nothing else.
            writer.Write("Id", this.Id);

            if(!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template IDs are recalculated from the parent right before they are written, so
                // the saved values follow the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("Name", this.Name);
                const ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("ControlType", (int)ControlType);
                // The layout is saved as its id only, so it must be set, and the parent must be
                // present to supply ParentAreaTemplateId.
                writer.Write("StndAlnQSTmplBtnGrpInfoId", StandAloneQSTemplateButtonGroupInfo.Id);
                writer.Write("ParentAreaTemplateId", BelridorParent.Id);
            }
        }
        #endregion

        #region Project Load methods
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            #region Sanity Check
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorInvalidArgument, "reader");
            }
            #endregion
            // Reads every row of every result set and stops when NextResult reports none left.
            // Each row goes through FetchInternal's delete and cache checks, and the returned
            // objects are discarded because the cache holds them.
            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (!reader.NextResult())
                {
                    return;
                }
            }
        }
        #endregion

        public void UpdateStandAloneQSTemplateButtonGroupInfo(ManualControlSettingsPropertyChangedArguement btnGrpTemplateInfoChangeArgument)
        {
            // The calculator receives the current layout, the current control type and the change
            // argument, and the result is assigned through the property setter, not straight to
            // the field.
            this.StandAloneQSTemplateButtonGroupInfo = ManualControlFunctionCalculator.CalculateNewStandAloneQSTemplateButtonGroupInfo(this.StandAloneQSTemplateButtonGroupInfo, this.ControlType, btnGrpTemplateInfoChangeArgument);
        }

        public ReadOnlyCollection<int> GetAllowableNumberOfButtons()
        {
            // This method and the two below read the current layout, so a layout must be assigned
            // before any of them is called.
            return ManualControlFunctionCalculator.GetAllowableNumberOfButtonsForControlType(this.ControlType, this.StandAloneQSTemplateButtonGroupInfo.FunctionType);
        }

        public ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> GetAllowableTemplateButtonGroupInfos()
        {
            // Passes the current layout's function type, button count, raise/lower flag and
            // IsOther flag, so the allowed layouts are worked out from where the setting stands
            // now.
            return ManualControlFunctionCalculator.GetAllowableTemplateButtonGroupInfos(this.ControlType,
                                                                                        this.StandAloneQSTemplateButtonGroupInfo.FunctionType,
                                                                                        this.StandAloneQSTemplateButtonGroupInfo.NumberOfButtons,
                                                                                        this.StandAloneQSTemplateButtonGroupInfo.HasRaiseLower,
                                                                                        this.StandAloneQSTemplateButtonGroupInfo.IsOther);
        }

        public bool CanChangeRaiseLower()
        {
            return ManualControlFunctionCalculator.CanChangeRaiseLower(this.ControlType, this.StandAloneQSTemplateButtonGroupInfo.NumberOfButtons, this.StandAloneQSTemplateButtonGroupInfo.FunctionType);
        }
    }
}
