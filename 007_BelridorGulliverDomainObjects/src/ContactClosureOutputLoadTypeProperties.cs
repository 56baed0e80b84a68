/*
 * Holds the contact-closure-output settings of a fixture's load type: pulse time, normal state and
 * output type. Setters report changes through LoadTypePropertyHasChanged, while
 * InitializeFromDatabase fills the fields from reader columns without reporting changes.
 * WriteProperties writes these values together with default or null values for the other load
 * types' columns. Copy and clone comparison cover the same three properties, and construction
 * forces forward phase control on the owning fixture.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Holds Contact closure output specific properties for LoadTypeProperties.
    /// Don't add properties to this class unless necessary.
    /// </summary>
    internal class ContactClosureOutputLoadTypeProperties : LoadTypePropertiesBase
    {
        /// <summary>
        /// Backing field for <see cref="DefaultPulseTime"/>
        /// </summary>
        private uint defaultPulseTime;

        /// <summary>
        /// Backing field for <see cref="NormalState"/>
        /// </summary>
        private ContactNormalState normalState;
        
        /// <summary>
        /// Backing field for <see cref="ContactClosureOutputType"/>
        /// </summary>
        private ContactClosureOutputType contactClosureOutputType;

        /// <summary>
        /// Constructor for ContactClosureOutputLoadTypeProperties class.
        /// </summary>
        /// <param name="fixture">The fixture this object belongs to</param>
        public ContactClosureOutputLoadTypeProperties(Fixture fixture)
            : base(fixture)
        {
            // Set the Phase Control to the permissable value.
            fixture.SetPhaseControl(PhaseControl.Forward);
        }

        /// <summary>
        /// This method returns LoadTypePropertiesType.ContactClosureOutput
        /// </summary>
        public override LoadTypePropertiesType LoadTypePropertiesType
        {
            // A fixed value that does not depend on any field; it marks this object as the
            // contact-closure-output variant.
            get { return LoadTypePropertiesType.ContactClosureOutput; }
        }

        /// <summary>
        /// Gets or sets the DefaultPulseTime property
        /// If it is set, value will be written.
        /// </summary>
        public uint DefaultPulseTime
        {
            get
            {
                return defaultPulseTime;
            }
            set
            {
                // Reports only a real change; assigning the current value calls nothing.
                if (defaultPulseTime != value)
                {
                    defaultPulseTime = value;
                    LoadTypePropertyHasChanged(PropertyNameConstants.DefaultPulseTime);
                }
            }
        }

        /// <summary>
        /// Normal State. Assumption: this object
        /// is owned by a ContactClosureOutput that is a Load (not an OutputRelay 
        /// directly connected to a contact input).
        /// </summary>
        public ContactNormalState NormalState
        {
            get
            {
                return normalState;
            }
            set
            {
                // Same rule as the other setters: the change is reported under the NormalState
                // name only when the value differs.
                if (normalState != value)
                {
                    normalState = value;
                    LoadTypePropertyHasChanged(PropertyNameConstants.NormalState);
                }
            }
        }

        /// <summary>
        /// Gets / Sets the Contact Closure Output Type.
        /// </summary>
        public ContactClosureOutputType ContactClosureOutputType
        {
            get
            {
                return contactClosureOutputType;
            }

            set
            {
                // The output type is kept as an enum here and written as a byte by
                // WriteProperties.
                if (contactClosureOutputType != value)
                {
                    contactClosureOutputType = value;
                    LoadTypePropertyHasChanged(PropertyNameConstants.ContactClosureOutputType);
                }
            }
        }

        /// <summary>
        /// This method will be invoked to write all properties to writer passed.
        /// </summary>
        /// <param name="writer">writer</param>
        internal override void WriteProperties(IWriter writer)
        {
            // This type's three values are written first, then placeholder values for the columns
            // of other load types.
            writer.Write(PropertyNameConstants.DefaultPulseTime, this.DefaultPulseTime);
            writer.Write("NormalState", (byte)NormalState);
            writer.Write(PropertyNameConstants.ContactClosureOutputType, (byte)this.ContactClosureOutputType);

            // write null properties from other load types
            writer.Write("HardStart", false);
            writer.Write("InterlockDelay", (byte)0);
            writer.Write("JogTime", (byte)0);
            writer.Write("JogToLatchTime", (byte)0);
            writer.Write("TimeToOff", (byte)0);
            // The lighting columns use the fixture's current phase control, which the constructor
            // set to forward.
            LightingLoadTypeProperties.WriteProperties(writer, this.OwnerFixture.GetPhaseControl());
            HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);
            writer.Write("JogTypeDistance", (byte)0);
            QSShadeLoadTypeProperties.WriteNullProperties(writer);
            VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
            OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
        }

        /// <summary>
        /// This method will be invoked to initialize self from database reader object.
        /// </summary>
        /// <param name="reader">reader</param>
        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // A null pulse-time column leaves the field unchanged, which is 0 for a fresh object.
            // The fields are assigned directly, so nothing is reported as changed during load.
            if (reader.GetUInt32("FccoDefaultPulseTime").HasValue)
            {
                defaultPulseTime = reader.GetNotNullUInt32("FccoDefaultPulseTime");
            }
            
            // The columns read here carry an Fcco prefix, while WriteProperties writes the
            // unprefixed names.
            normalState = (ContactNormalState)reader.GetByte("FccoNormalState");
            contactClosureOutputType = (ContactClosureOutputType)reader.GetByte("FccoContactClosureOutputType");
        }

        /// <summary>
        /// This method will validate whether this object is valid for merging in load operation.
        /// </summary>
        /// <param name="loadTypePropertiesBase">object of LoadTypePropertiesBase</param>
        /// <returns>true if object valid for merging in load operation.</returns>
        internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties)
        {
            // Returns true with an empty mismatch list for any argument, so these properties never
            // block a merge.
            mismatchedProperties = Array.Empty<string>();
            return true;
        }

        /// <summary>
        /// This method will copy single child properties
        /// This method will be overridden in derived class as required.
        /// </summary>
        /// <param name="target">LoadTypePropertiesBase</param>
        public override void CopySingleChildProperty(LoadTypePropertiesBase target)
        {
            // Copies from this object into the target through the target's setters, so the target
            // reports each changed value. The cast throws InvalidCastException if the target is
            // another load type variant.
            ContactClosureOutputLoadTypeProperties cOutLoadTypeObj = (ContactClosureOutputLoadTypeProperties)target;
            cOutLoadTypeObj.ContactClosureOutputType = this.ContactClosureOutputType;
            cOutLoadTypeObj.DefaultPulseTime = this.DefaultPulseTime;
            cOutLoadTypeObj.NormalState = this.NormalState;
        }

        /// <summary>
        /// This method will copy properties
        /// This method will be overridden in derived class as required.
        /// </summary>
        /// <param name="sourceObject">LoadTypePropertiesBase</param>
        public override void CopyProperties(LoadTypePropertiesBase sourceObject)
        {
            // The reverse direction: values are copied from the source into this object, again
            // through the setters.
            ContactClosureOutputLoadTypeProperties loadTypeProperties = (ContactClosureOutputLoadTypeProperties)sourceObject;
            this.ContactClosureOutputType = loadTypeProperties.ContactClosureOutputType;
            this.DefaultPulseTime = loadTypeProperties.DefaultPulseTime;
            this.NormalState = loadTypeProperties.NormalState;
        }

        /// <summary>
        /// This method will check for match of properties specific to ContactClosureOutputLoadTypeProperties
        /// This method will be overridden in derived class as required.
        /// </summary>
        /// <param name="target">LoadTypePropertiesBase</param>
        /// <returns>true if match found else false</returns>
        public override bool IsCloneOf(LoadTypePropertiesBase target)
        {
            ContactClosureOutputLoadTypeProperties cOutLoadTypeObj = (ContactClosureOutputLoadTypeProperties)target;
            // All three properties must match by value; any single difference returns false.
            if (cOutLoadTypeObj.ContactClosureOutputType != this.ContactClosureOutputType ||
                cOutLoadTypeObj.DefaultPulseTime != this.DefaultPulseTime || 
                cOutLoadTypeObj.NormalState != this.NormalState)
                return false;

            return true;
        }
    }
}
