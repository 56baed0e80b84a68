/*
 * Represents one text label on an audio keypad page of a touchscreen, with its text, its slot in
 * the page template and a dynamically assigned component number. New labels come from Create,
 * which registers the label with DynamicComponentNumberManager and raises the ancestor device's
 * button-and-label count. Stored labels come through FetchInternal, which returns the cached
 * instance if there is one and otherwise loads a new one and caches it. Edits to LabelText are
 * pre-validated and mark the object dirty, and WriteProperties emits the stored fields along with
 * the values the processor needs. Deleting a label reverses both the registration and the count.
 */
#region Using Directives

using System.Timers;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using GlobalI18NStringKeys = Belridor.Gulliver.Infrastructure.I18N.I18NStringKeys;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Timer = System.Timers.Timer;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public class TouchscreenLabelUserInterface : ProjectDomainObjectBase, IDynamicComponent
    {
        #region Private Variables
        private string labelText;
        private uint positionInTemplate;
        /// <summary>
        /// This offset is added to positionInTemplate to form the position value sent to the
        /// processor; position 3 is sent as 45.
        /// </summary>
        private const uint LabelOffsetForPositionInTemplate = 42;
        /// <summary>
        /// Reported through MaximumNumberOfComponents. Together with the starting number 1940
        /// below, 297 consecutive slots would run from 1940 through 2236.
        /// </summary>
        private const uint MaxNumberOfTouchscreenLabelUserInterfaces = 297;
        private const uint FirstTouchscreenLabelUserInterfaceComponentNumber = 1940;
        #endregion

        #region Static Constructor
        /// <summary>
        /// Runs once, before the type is first used, and registers TouchDisplayNameMaxLength for
        /// the LabelText property under the localized display-name key.
        /// </summary>
        static TouchscreenLabelUserInterface()
        {
            TouchDisplayNameMaxLength.Create(typeof(TouchscreenLabelUserInterface), "LabelText", GlobalI18NStringKeys.TouchscreenDeviceUserInterfaceLabelingTouchscreenLabelText);
        }
        #endregion	
        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills in every other field from the database
        /// afterwards.
        /// </summary>
        private TouchscreenLabelUserInterface()
            : base()
        {
            this.ObjectType = ObjectType.TouchscreenLabelUserInterface;
        }

        /// <summary>
        /// Builds a brand-new label under an audio keypad. The label text starts out equal to the
        /// name, and the label is registered with DynamicComponentNumberManager; DeleteInternal
        /// later removes that entry.
        /// </summary>
        private TouchscreenLabelUserInterface(string name, TouchscreenAudioKeypadUserInterface belridorParent, uint positionInTemplate) : base(ObjectType.TouchscreenLabelUserInterface, name, belridorParent)
        {
            this.positionInTemplate = positionInTemplate;
            this.labelText = this.Name;
            DynamicComponentNumberManager.AddComponent(this);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Reads come straight from the field. Writes go through SetProperty with the property
        /// name, and SetPropertyInternal below handles the "LabelText" case.
        /// </summary>
        public string LabelText
        {
            get
            {
                return this.labelText;
            }
            set
            {
                this.SetProperty("LabelText", value);
            }
        }

        /// <summary>
        /// Read-only from outside: the value is set only by the create constructor or by
        /// InitializeFromDatabase.
        /// </summary>
        public uint PositionInTemplate
        {
            get
            {
                return this.positionInTemplate;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Resolves an id to a label in three steps: ids pending deletion give null, cached
        /// instances are returned next, and only then is a new object loaded. Every path except the
        /// deletion case ends in ValidateAndReturn.
        /// </summary>
        private static TouchscreenLabelUserInterface FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion yields null even when the object is still cached or still
            // in the database.
            if (DeleteManager.IsContained(ObjectType.TouchscreenLabelUserInterface, id))
            {
                return null;
            }

            TouchscreenLabelUserInterface touchscreenLabelUserInterface = Cache.GetCache().Get(ObjectType.TouchscreenLabelUserInterface, id) as TouchscreenLabelUserInterface;
            // A cached instance is returned without being refreshed from reader, so row values are
            // ignored for labels that are already loaded.
            if (touchscreenLabelUserInterface == null)
            {
                touchscreenLabelUserInterface = new TouchscreenLabelUserInterface();
                // A null reader means the caller has only an id, so a single-row query runs.
                // Otherwise the reader's current row is used and is not advanced.
                if (null == reader)
                {
                    touchscreenLabelUserInterface.DBFetch(id);
                }
                else
                {
                    touchscreenLabelUserInterface.InitializeFromDatabase(reader);
                }
            }

            return TouchscreenLabelUserInterface.ValidateAndReturn(touchscreenLabelUserInterface);
        }

        /// <summary>
        /// This is the path for new labels: it constructs the label, then increments
        /// TotalButtonsAndLabels on the nearest TouchscreenDeviceUserInterface ancestor. The parent
        /// must therefore already sit under such a device, and DeleteInternal decrements the same
        /// counter.
        /// </summary>
        internal static TouchscreenLabelUserInterface Create(string name, TouchscreenAudioKeypadUserInterface belridorParent, uint positionInTemplate)
        {
            TouchscreenLabelUserInterface touchscreenLabelUserInterface = new TouchscreenLabelUserInterface(name, belridorParent, positionInTemplate);            
            if(touchscreenLabelUserInterface != null)
            {
                (touchscreenLabelUserInterface.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface).TotalButtonsAndLabels++;                    
            }

            return touchscreenLabelUserInterface;
        }

        /// <summary>
        /// Takes the id from the reader's current row, then resolves it through the cache or that
        /// same row.
        /// </summary>
        internal static TouchscreenLabelUserInterface CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return TouchscreenLabelUserInterface.FetchInternal(GetTouchscreenLabelUserInterfaceIdFromReader(reader), reader);
        }
        /// <summary>
        /// Loads by id alone, querying the database only when the label is not cached.
        /// </summary>
        public static TouchscreenLabelUserInterface Fetch(uint id)
        {
            return TouchscreenLabelUserInterface.FetchInternal(id, null);
        }
        public static uint GetTouchscreenLabelUserInterfaceIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("TouchscreenLabelUserInterfaceID").Value;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs sel_TouchscreenLabelUI for the id and initializes from the first row. When no row
        /// comes back, the object keeps its empty state and is never added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_TouchscreenLabelUI"))
            {
                dataProvider.Add("@InpTouchscreenLabelUIID", id);
                IBelridorDataReader reader = dataProvider.ExecuteReader();

                if (reader.Read() == true)
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Nothing to cascade: no child objects are deleted with this label.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Copies one row into the fields with events suppressed, so loading does not count as an
        /// edit, and MarkOld then flags the object as already stored. It is added to the cache only
        /// after events are back on, and from then on FetchInternal returns this instance for the
        /// id.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            {
                this.id = GetTouchscreenLabelUserInterfaceIdFromReader(reader);
                uint tempWhereUsedId = reader.GetNotNullUInt32("WhereUsedId");
                this.templateID = reader.GetUInt32("TemplateID");
                this.templateUsedID = reader.GetUInt32("TemplateUsedID");
                this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
                this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
                this.SetWhereUsed(tempWhereUsedId);
                this.name = reader.GetNotNullString("Name");
                this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
                this.sortOrder = reader.GetNotNullInt32("SortOrder");
                this.labelText = reader.GetNotNullString("LabelText");
                this.positionInTemplate = reader.GetNotNullUInt32("PositionInTemplate");
                // The parent is not fetched now; the lazy reference keeps the id and uses
                // TouchscreenKeypadUserInterface.Fetch to resolve it.
                this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentTscrAudioKeypadUIID"), TouchscreenKeypadUserInterface.Fetch));
                MarkOld();
            }
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// The component number entry is dropped first. The ancestor device is captured before
        /// base.DeleteInternal runs and decremented after it, which undoes the increment made in
        /// Create.
        /// </summary>
        protected override void DeleteInternal()
        {
            TouchscreenDeviceUserInterface touchscreenDeviceUserInterface = this.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface;

            DynamicComponentNumberManager.RemoveComponent(this);
            base.DeleteInternal();
            touchscreenDeviceUserInterface.TotalButtonsAndLabels--;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs before any change and for every property name, including names that
            // are handed on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;
            // Returns the previous text. If the new text equals the current text, nothing is
            // marked dirty and no change event is raised. A value that is not a string makes the
            // cast throw.
            if (propertyName == "LabelText")
            {
                oldValue = this.labelText;
                string newValue = (string)propertyValue;
                if (this.labelText != newValue)
                {
                    this.labelText = newValue;
                    RaisePropertyChangeAndMarkDirty("LabelText");
                }
            }
            else
            {
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return oldValue;
        }

        /// <summary>
        /// Writes the label's fields by name, both for storage and for the control processor.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // A deleted label writes only its Id and nothing else.
            if (this.IsDeleted == true)
            {
                return;
            }
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // Template ids are refreshed from the parent before they are written.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentTouchscreenAudioKeypadUIID", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            // DesignRevision is always written as 1.
            ushort curRevision = 1;
            writer.Write("DesignRevision", curRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            // The same dynamic component number is written under both field names.
            writer.Write("ComponentNumberForProcessor", this.ComponentNumber);
            writer.Write("ComponentNumberInCommunicationsMaster", this.ComponentNumber);
            // A ControlStationDevice ancestor is required here, and its id is written as the
            // communications master.
            ControlStationDevice csd = (ControlStationDevice)this.GetAncestorObject(ObjectType.ControlStationDevice);
            writer.Write("CommunicationsMasterDeviceID", csd.Id);
            writer.Write("Name", this.Name);
            writer.Write("LabelText", this.LabelText);
            // Both forms of the slot are written: the raw position and the processor value with 42
            // added, so position 5 is written as 5 and as 47.
            writer.Write("PositionInTemplate", (byte)this.PositionInTemplate);
            writer.Write("PositionInTemplateForProcessor", this.GetPositionInTemplateValue());
        }

        /// <summary>
        /// Walks every row of every result set in the reader and turns each row into a cached
        /// label. Nothing is returned, so only the cache keeps the loaded objects. A null reader
        /// throws before any read.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKeys.BelridorInvalidArgumentException,
                    new string[] { "reader" });
            }
            while (true)
            {
                while (reader.Read())
                {
                    TouchscreenLabelUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (false == reader.NextResult())
                {
                    break;
                }
            }
        }
        #endregion

        #region Implementation of IDynamicComponent

        /// <summary>
        /// The number is not stored on the label; it is looked up from the manager on every read.
        /// </summary>
        public ushort ComponentNumber
        {
            get { return DynamicComponentNumberManager.GetComponentNumber(this); }
        }

        public ushort StartingComponentNumber
        {
            get { return (ushort)FirstTouchscreenLabelUserInterfaceComponentNumber; }
        }

        public ushort MaximumNumberOfComponents
        {
            get { return (ushort)MaxNumberOfTouchscreenLabelUserInterfaces; }
        }

        #endregion
        /// <summary>
        /// Casts the sum of the slot and the offset to a byte, so positions up to 213 stay within
        /// byte range.
        /// </summary>
        internal byte GetPositionInTemplateValue()
        {
            return (byte)(this.positionInTemplate + LabelOffsetForPositionInTemplate);
        }
    }
}
