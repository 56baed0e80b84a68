/*
 * Models the touchscreen button interface that belongs to a dynamic keypad button, and keeps one
 * cached instance per database id. Instances are loaded from the project database, either by id or
 * from a reader that is already open. New instances register with DynamicComponentNumberManager to
 * get a component number, whose range comes from the ancestor DynamicKeypad's
 * TouchscreenDeviceInfo. Creating a button adds one to the ancestor
 * TouchscreenDeviceUserInterface's TotalButtonsAndLabels, and deleting it releases the number and
 * takes one away. WriteProperties exports the stored columns together with processor-facing
 * values, such as the component number, the icon index as a byte and the text from GetButtonText.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	public class TouchscreenButtonUserInterface : ProjectDomainObjectBase, IDynamicComponent
	{
		/// <summary>
		/// A null value means no icon is set. WriteProperties then writes a null ButtonIconIndex
		/// and 0 for ButtonIconIndexForProcessor.
		/// </summary>
		private char? buttonIconIndex = null;
        #region ConstructorsLogic

        /// <summary>
        /// Used only by FetchInternal for database loads. Unlike the named constructor, it does not
        /// register with DynamicComponentNumberManager.
        /// </summary>
        private TouchscreenButtonUserInterface()
        {
            ObjectType = ObjectType.TouchscreenButtonUserInterface;
        }

		/// <summary>
		/// Registering here is what gives ComponentNumber a value. DeleteInternal removes the
		/// registration again.
		/// </summary>
		private TouchscreenButtonUserInterface(string name, DynamicKeypadButton belridorParent) : base(ObjectType.TouchscreenButtonUserInterface, name, belridorParent)
		{
			DynamicComponentNumberManager.AddComponent(this);
        }

        #endregion
        #region PropertiesLogic

        public char? ButtonIconIndex
		{
			get { return buttonIconIndex; }
			// The field is not written here. It is assigned in the ButtonIconIndex case of
			// SetPropertyInternal, where change detection and dirty marking take place.
			set
			{
				SetProperty(nameof(ButtonIconIndex), value);
			}
		}

        #endregion
        #region IDynamicComponent

        /// <summary>
        /// The number is not stored on the object. It is looked up from the manager on every read,
        /// so it can differ between calls if the manager reassigns it.
        /// </summary>
        public ushort ComponentNumber { get { return DynamicComponentNumberManager.GetComponentNumber(this); } }
        public ushort StartingComponentNumber
		{
			// Both range properties cast the ControlStationDevice ancestor to DynamicKeypad and
			// narrow the device-info value to ushort.
			get { return (ushort)((DynamicKeypad) GetAncestorObject(ObjectType.ControlStationDevice)).TouchscreenDeviceInfo.FirstTouchscreenButtonUserInterfaceComponentNumber; }
		}
		public ushort MaximumNumberOfComponents
		{
			get {
				return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.ControlStationDevice))
					.TouchscreenDeviceInfo.MaxNumberOfTouchscreenButtonUserInterfaces;
			}
		}
		#endregion

        #region DBFetch and Create methods

        /// <summary>
        /// The order matters. Ids held by DeleteManager return null, so objects waiting to be
        /// deleted are not reloaded. A cache hit comes next, so each id keeps one instance. Only a
        /// miss builds a new object.
        /// </summary>
        private static TouchscreenButtonUserInterface FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.TouchscreenButtonUserInterface, id))
            {
                return null;
            }
            var touchscreenButtonUserInterface = Cache.GetCache().Get(ObjectType.TouchscreenButtonUserInterface, id) as TouchscreenButtonUserInterface;
            if (touchscreenButtonUserInterface == null)
            {
                touchscreenButtonUserInterface = new TouchscreenButtonUserInterface();
                // A null reader comes from Fetch(id) and triggers a query of its own. A non-null
                // reader comes from bulk or list loading, and its current row is read directly.
                if (reader == null)
                {
                    touchscreenButtonUserInterface.DBFetch(id);
                }
                else
                {
                    touchscreenButtonUserInterface.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(touchscreenButtonUserInterface);
        }

        /// <summary>
        /// If the new button has no TouchscreenDeviceUserInterface ancestor, TotalButtonsAndLabels
        /// is left unchanged. DeleteInternal handles that case the same way.
        /// </summary>
        internal static TouchscreenButtonUserInterface Create(string name, DynamicKeypadButton belridorParent)
		{
			var touchscreenButtonUserInterface = new TouchscreenButtonUserInterface(name, belridorParent);
            if (touchscreenButtonUserInterface != null)
			{
                var tscrUiDevice = touchscreenButtonUserInterface.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface;
                if(tscrUiDevice != null)
                {
                    tscrUiDevice.TotalButtonsAndLabels += 1;
                }
			}
			return touchscreenButtonUserInterface;
		}

        internal static TouchscreenButtonUserInterface CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetTouchscreenButtonUserInterfaceIdFromReader(reader), reader);
        }

		public static TouchscreenButtonUserInterface Fetch(uint id)
		{
            return FetchInternal(id, null);
        }
		  #endregion //DBFetch and Create methods

		/// <summary>
		/// Expects the row to have a non-null TouchscreenButtonUiID column.
		/// </summary>
		public static uint GetTouchscreenButtonUserInterfaceIdFromReader(IBelridorDataReader reader)
		{
			return reader.GetUInt32("TouchscreenButtonUiID").Value;
		}

		/// <summary>
		/// If the query returns no row, the object stays uninitialized and is not added to the
		/// cache.
		/// </summary>
		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TouchscreenButtonUi"))
			{
				provider.Add("@InpTouchscreenButtonUiID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
		}

		protected override void DeleteDescendants()
		{

		}

		/// <summary>
		/// SuppressEvent is set for the whole load, so assigning fields does not raise change
		/// events. MarkOld flags the object as already persisted, and Cache.Add makes later
		/// FetchInternal calls for this id return this instance.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			SuppressEvent = true;
			id = GetTouchscreenButtonUserInterfaceIdFromReader( reader );

			uint whereUsedId = reader.GetNotNullUInt32( "WhereUsedId" );
			templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
			name = reader.GetNotNullString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			sortOrder = reader.GetNotNullInt32( "SortOrder" );
			buttonIconIndex = (char?) reader.GetUInt32("ButtonIconIndex");
            
			// The parent is not resolved here. It is wrapped in a ReferenceLazyLoad that uses
			// KeypadButton.Fetch as its loader.
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDynamicKeypadButtonID"), KeypadButton.Fetch));
			MarkOld();
			Cache.GetCache().Add(this);
			SuppressEvent = false;
		}

		/// <summary>
		/// The ancestor is captured before the base delete and decremented afterwards. This mirrors
		/// the increment in Create.
		/// </summary>
		protected override void DeleteInternal()
		{
            var tscrUiDevice = GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface;
            DynamicComponentNumberManager.RemoveComponent(this);
            base.DeleteInternal();
            if(tscrUiDevice != null)
            {
                tscrUiDevice.TotalButtonsAndLabels -= 1;
            }
        }

        /// <summary>
        /// Business-rule pre-validation runs for every property name, including those passed on to
        /// the base class, before any value changes. The value in place before the call is
        /// returned.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object lastSetProp;
			switch (propertyName)
			{

				case "ButtonIconIndex":
					lastSetProp = ButtonIconIndex;
					// The comparison is done as int?, so null against a value counts as a change,
					// while the same code point counts as no change. No event is raised and
					// nothing is marked dirty.
					if ((int?)ButtonIconIndex != (int?)(char?) propertyValue)
					{
						this.buttonIconIndex = (char?)propertyValue;

						RaisePropertyChangeAndMarkDirty(propertyName);
					}
					break;


				default:
					lastSetProp = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
            return lastSetProp;
        }

        /// <summary>
        /// Only ButtonIconIndex is copied here.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ((TouchscreenButtonUserInterface) target).ButtonIconIndex = ButtonIconIndex;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Only the icon index is compared here, and two null indexes count as a match.
            if((int?) ((TouchscreenButtonUserInterface)cloneDomainObject).ButtonIconIndex == (int?) ButtonIconIndex)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Id is always written, even for a deleted object. All other columns are written only
        /// while the object is not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
		{
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentDynamicKeypadButtonID", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // DesignRevision is always written as 1, and the same ComponentNumber fills both
                // component-number columns.
                ushort newDesignRevision = 1;
                writer.Write("DesignRevision", newDesignRevision );
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("ComponentNumberForProcessor", ComponentNumber);
                writer.Write("ComponentNumberInCommunicationsMaster", ComponentNumber);
                ControlStationDevice parentDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
                writer.Write("CommunicationsMasterDeviceID", parentDevice.Id);
                
                writer.Write("Name", Name);
                writer.Write("ButtonText", GetButtonText());
                writer.Write("PositionInTemplate", (byte)((DynamicKeypadButton)BelridorParent).PositionInTemplate);
                writer.Write("NavigateToComponentNum", (UInt16)0);
                writer.Write("ButtonIconIndex", (ushort?)buttonIconIndex);
                if (buttonIconIndex .HasValue)
                {
                    // The byte cast keeps only the low 8 bits when unchecked. For example, a char
                    // code of 300 is written as 44, while the ushort? column above keeps 300.
                    writer.Write("ButtonIconIndexForProcessor", (byte)buttonIconIndex.Value);
                }
                else
                {
                    writer.Write("ButtonIconIndexForProcessor", (byte)0);
                }
            }
        }

        /// <summary>
        /// The outer loop walks every result set and the inner loop walks every row. Each row goes
        /// through FetchInternal, so rows are cached or skipped as deleted, and the returned
        /// objects are discarded.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
            if (reader == null)
            {
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.ERR_KEYPAD_READER_NOT_INITIALIZED, nameof(reader));
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// The parent must be a DynamicKeypadButton. Its first engraving text is used only when the
        /// parent has engraving members and its touch button type is missing or None. Otherwise the
        /// result is an empty string.
        /// </summary>
        internal string GetButtonText()
		{
			string buttonText = string.Empty;
			DynamicKeypadButton dynamicKeypadButton = (DynamicKeypadButton)this.BelridorParent;
            if (dynamicKeypadButton.EngravingMembers.Any())
            {
                if (dynamicKeypadButton.TouchscreenButtonInfo == null || dynamicKeypadButton.TouchscreenButtonInfo.TouchButtonType == TouchscreenButtonType.None)
                {
                    buttonText = dynamicKeypadButton.EngravingMembers.First().Text;
                }
            }
			return buttonText;
		}
    }
}
