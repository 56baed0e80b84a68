/*
 * Base for LEDs of virtual keypads, which have no model LED info and hold a component number set
 * at construction or read from the database. The number is read-only here, but the value written
 * out comes from CalculateComponentNumber, so a derived class can compute it from its button.
 * These LEDs refuse deletion on their own; the owning VirtualButton deletes them.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class VirtualLed : Led
    {
        #region Fields

        /// <summary>
        /// Assigned only in the constructor and in InitializeFromDatabase; there is no setter.
        /// </summary>
        private ushort componentNumber;
  
        #endregion Fields

        #region Properties

        public override ushort ComponentNumber
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return this.componentNumber; }
        }

        protected override LedInfo LedInfo
        {
            get
            {
                // Virtual LEDs have no model info, so this is null.
                return null;
            }
        }

        #endregion Properties

        #region Methods

        internal VirtualLed()
        {
        }

        protected VirtualLed(string name, ProjectDomainObjectBase belridorParent, ushort componentNumber)
            : base(name, belridorParent)
        {
            this.componentNumber = componentNumber;
        }

        #region Serialization / Deserialization

        public override bool CanBeDeletedExternally()
        {
            // Deletion is left to the paired VirtualButton, whose DeleteInternal removes the LED.
            return false;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // Events are suppressed while loading; a null column keeps the existing number.
            SuppressEvent = true;

            if (reader.GetUInt32("ComponentNumber").HasValue)
            {
                this.componentNumber = reader.GetNotNullUInt16("ComponentNumber");
            }
            SuppressEvent = false;
        }

        protected override void WritePropertiesInternal(IWriter writer)
        {
            // Writes the computed number, not the stored field.
            writer.Write("ComponentNumber", CalculateComponentNumber());
        }

        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("ComponentNumber", (int?)null);
        }

        /// <summary>
        /// to compile processors at the time of transfer.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ReadOnlyCollection<uint> processorsToTransferTo = BelridorParent.ProcessorsToTransferToIds;
            uint? masterProcessorId = BelridorParent.MasterProcessorId;
            // Mapped to the parent's transfer processors only when there is at least one and a
            // master id is known; otherwise it is registered by id alone.
            if (processorsToTransferTo.Count > 0 && masterProcessorId.HasValue)
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorsToTransferTo, masterProcessorId);
            }
            else
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
        }
        #endregion Serialization / Deserialization

        #endregion Methods

    }
}
