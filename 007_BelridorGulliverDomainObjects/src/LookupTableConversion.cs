/*
 * Stores the pairs of a lookup table conversion as an ordered list of LookUpConversionEntry values
 * and writes them after the base conversion's properties. New objects come from Create under an
 * IntegrationCommandSet. The list can be replaced through LookUpConversionValueList, whose write
 * runs business-rule pre-validation in SetPropertyInternal before the new list is swapped in.
 * Nothing is loaded from the database in this class, and no descendants are deleted with it.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Conversion::PropertyConversion::SimpleConversion::LookupTableConversion
    /// This Conversion is used for mapping certain properties to TELNERIA values
    /// TELNERIA value is a 16 bit value that comes after SPS manipulation. 
    /// This table maps the 16 bit values to third party values
    /// 3P conversions need any one or more of the three entities mentioned below
    /// 3P -> specific: This is a property in Integration Command
    /// Specific -> TELNERIA: This is a property in certain properties of Devices, Variables, 
    /// TELNERIA -> 3P: This is a property in Integration Command that does the reverse of 3P -> specific
    /// </summary>
    public class LookupTableConversion : PropertyConversion
    {
        /// <summary>
        /// List that contains the reference value and the corresponding thirdparty value and direction
        /// </summary>
        private List<LookUpConversionEntry> lookUpConversionValueList = new List<LookUpConversionEntry>();

        /// <summary>
        /// Default constructor
        /// </summary>
        internal LookupTableConversion()
        {
            // Sets only the object type and leaves name and parent unset, unlike the constructor
            // that Create uses.
            this.ObjectType = ObjectType.LookupTableConversion;
        }

        /// <summary>
        /// Constructor is used by objects created from Upgrade on Edit 4.0 Implementation.
        /// </summary>
        /// <param name="objectType">ObjectType</param>
        /// <param name="name">Name of the Lookup Table Conversion</param>
        /// <param name="belridorParent">Integration Command Set Object Parent of the Conversion</param>
        private LookupTableConversion(ObjectType objectType, string name, IntegrationCommandSet belridorParent)
            : base(objectType, name, belridorParent)
        {
        }

        /// <summary>
        /// Used by objects created from Command Set Editor
        /// </summary>
        /// <param name="name">Name of the Simple Conversion</param>
        /// <param name="belridorParent">Integration Command Set Object Parent of the Conversion</param>
        /// <returns></returns>
        internal static LookupTableConversion Create(string name, IntegrationCommandSet belridorParent)
        {
            return new LookupTableConversion(ObjectType.LookupTableConversion, name, belridorParent);
        }

        /// <summary>
        /// Number of Pairs
        /// </summary>
        internal UInt16 NumberOfPairs
        {
            get
            {
                // The count is cast to UInt16 without a check, so in the default unchecked context
                // it wraps past 65535; for example, 65536 pairs would be reported as 0.
                return (UInt16)this.lookUpConversionValueList.Count;
            }
        }

        /// <summary>
        /// Property to get or set the Look Up conversion Values List.
        /// </summary>
        public List<LookUpConversionEntry> LookUpConversionValueList
        {
            get
            {
                // Returns the live list, so adding or removing entries through it bypasses
                // SetProperty and its pre-validation; only assigning a new list goes through
                // SetPropertyInternal.
                return this.lookUpConversionValueList;
            }

            set
            {
                SetProperty("LookUpConversionValueList", value);
            }
        }

        /// <summary>
        ///  This method is used by ControlEditor to set the properties
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        /// <param name="propertyValue">PropertyValue</param>
        /// <returns>Returns old value of the property to revert to if not saved</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "LookUpConversionValueList":
                    {
                        List<LookUpConversionEntry> newValue;
                        oldValue = this.lookUpConversionValueList;
                        newValue = (List<LookUpConversionEntry>)propertyValue;
                        // Equality is by reference: assigning the same list object returns early
                        // even if its contents have changed, while a different list with identical
                        // entries still replaces the field.
                        if (object.ReferenceEquals(this.lookUpConversionValueList, newValue))
                        {
                            return oldValue;
                        }
                        // Only the field is replaced; this method raises no change event and marks
                        // nothing dirty.
                        this.lookUpConversionValueList = newValue;
                        break;
                    }

                default:
                    {
                        // Other property names go to the PropertyConversion handling, after the
                        // same pre-validation.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return oldValue;
        }

        #region Standard Virtual Methods that are common for other Command Set DomainObjects also

        /// <summary>
        /// This method is used to Delete Descendants under this Command
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// This method is used to Initialize certain fields from the store
        /// </summary>
        /// <param name="reader">IBelridor Data Reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
        }

        #region Serializing Framework

        /// <summary>
        /// Inherited method
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Base properties come first, then the pair count, then one Direction, RefValue and
            // ThirdPartyString triple per entry in list order, so a reader knows how many triples
            // follow.
            base.WriteProperties(writer);
            writer.Write("NumberOfPairs", this.NumberOfPairs);
            foreach (LookUpConversionEntry pair in this.lookUpConversionValueList)
            {
                // Direction is written as a single byte.
                writer.Write("Direction", (byte)pair.Direction);
                writer.Write("RefValue", pair.RefValue);
                writer.Write("ThirdPartyString", pair.ThirdPartyDeviceString);
            }
        }
        #endregion
        #endregion
    }
}
