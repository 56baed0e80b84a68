/*
 * Base for keypad buttons that exist only in software, each paired with a virtual LED and
 * identified by a component number that also serves as its button number. The LED is held through
 * a lazy reference: it is given directly when the button is built, or rebuilt from its stored id
 * when loaded, and fetched only when first read. Deleting a button deletes its LED first. A change
 * to the component number passes business-rule prevalidation before the field changes and change
 * notification is raised.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class VirtualButton : KeypadButton
    {
        #region Fields

        /// <summary>
        /// Backing field; written directly while loading from the database so no change event
        /// fires, and through SetPropertyInternal otherwise.
        /// </summary>
        private ushort componentNumber;

        /// <summary>
        /// Lazy reference to the paired LED; reading its Value may fetch the LED by id.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, Led> correspondingLed;

        internal VirtualButton()
        {
        }

        public VirtualButton(string name, DomainDeviceBase belridorParent, ushort componentNumber, VirtualLed correspondingLed)
            : base(name, belridorParent)
        {
            // Goes through the property setter, so a new button's number passes the same
            // validation and change path as a later edit.
            ComponentNumber = componentNumber;
            this.correspondingLed = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, Led>(correspondingLed);
        }

        #endregion Fields

        #region Properties

        public override ushort ComponentNumber
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return componentNumber;
            }
            set
            {
                SetProperty("ComponentNumber", value);
            }
        }

        internal override EngravingPositionList EngravingMembers
        {
            get
            {
                if (engravingMembers == null)
                {
                    engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions");
                    engravingMembers.Fetch();
                    // A virtual button always has at least one engraving entry: if none are
                    // stored, a new one is added on first access.
                    if (engravingMembers.Count == 0)
                    {
                        engravingMembers.AddNew();
                    }
                }

                return engravingMembers;
            }
        }

        public override bool? HasLed
        {
            get
            {
                // Reads the lazy LED reference, which may load the LED; the result is true or
                // false and never null.
                return GetCorrespondingLed() != null;
            }
        }

        public override uint ButtonNumber
        {
            get { return this.ComponentNumber; }
        }
        #endregion Properties

        #region Methods

        protected override void DeleteInternal()
        {
            // The paired LED is deleted before the button itself. VirtualLed refuses external
            // deletion, so this is the path that removes it.
            Led correspondingLed = GetCorrespondingLed();
            if (correspondingLed != null)
            {
                correspondingLed.Delete(false);
            }

            base.DeleteInternal();
        }

        public override bool CanBeDeletedExternally()
        {
            return true;
        }

        #region Serialization / Deserialization

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // Events are suppressed while fields are filled so that loading is not treated as an
            // edit.
            SuppressEvent = true;

            // A null column leaves the current value untouched.
            if (reader.GetUInt32("ComponentNumber").HasValue)
            {
                componentNumber = reader.GetNotNullUInt16("ComponentNumber");
            }

            if (reader.GetUInt32("CorrespondingLedId").HasValue)
            {
                // Stores only the id and the Led.Fetch loader; the LED object is fetched when
                // first read.
                correspondingLed = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, Led>(
                    reader.GetUInt32("CorrespondingLedId"), Led.Fetch);
            }

            SuppressEvent = false;
        }

        protected override void WritePropertiesInternal(IWriter writer)
        {
            writer.Write("ComponentNumber", ComponentNumber);
            // Reading Value here loads the LED if it has not been loaded yet.
            Led led = GetCorrespondingLed();
            if (led != null)
            {
                writer.Write("CorrespondingLedId", led.Id);
            }
            else
            {
                writer.Write("CorrespondingLedId", (int?)null);
            }
            writer.Write("PositionInTemplate", (byte)0); // this is required to be zero so that transfer works fine because OLAP accesses ChildEngravingPositions not with this keyword but with id value
        }

        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes the same keys as WritePropertiesInternal but with nulls, so output without a
            // virtual button still carries every key this class writes.
            writer.Write("ComponentNumber", (int?)null);
            writer.Write("CorrespondingLedId", (int?)null);
            writer.Write("PositionInTemplate", (byte)0); // this is required to be zero so that transfer works fine because OLAP accesses ChildEngravingPositions not with this keyword but with id value
        }

        #endregion Serialization / Deserialization

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every change is prevalidated before any field is touched. For ComponentNumber the
            // value must be a boxed ushort, since the cast below unboxes it.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "ComponentNumber":
                    oldValue = componentNumber;
                    // An unchanged value raises no notification and does not mark the object
                    // dirty.
                    if (!propertyValue.Equals(oldValue))
                    {
                        componentNumber = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ComponentNumber");
                    }
                    break;

                default:
                    // Any other property goes to the base class, which returns the old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// to compile processors at the time of transfer.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            var ProcessorsToTarnareTo = BelridorParent.ProcessorsToTransferToIds;
            var MasterProcId = BelridorParent.MasterProcessorId; 
            // Maps to the parent's transfer processors only when there is at least one and a
            // master processor id is known; otherwise only the button's id is registered.
            if (ProcessorsToTarnareTo.Count > 0 && MasterProcId.HasValue )
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, ProcessorsToTarnareTo, MasterProcId );
            }
            else
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
        }

        public override Led GetCorrespondingLed()
        {
            return this.correspondingLed != null ? this.correspondingLed.Value : null;
        }

        #endregion Methods
    }
}
