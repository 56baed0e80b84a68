/*
 * Turns a backlight-intensity preset assignment into the component number, property type and raw
 * bytes of a property write. PropertyValue reads the stored intensity, has
 * DomainUtilityFunctions.GetIntensityForProcessor convert it for the assigned control station
 * device, and packs the result into two bytes. PropertySize reports the length of that array.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// AssignmentCommandParameterData specific to BacklightIntensityParameter
    /// </summary>
    public class BacklightIntensityParameterData : AssignmentCommandParameterDataBase
    {
        #region Constructors

        /// <summary>
        /// Construct a BacklightIntensityParameterData around passed preset assignment.
        /// </summary>
        /// <param name="presetAssignmentObject"></param>
        public BacklightIntensityParameterData(IDomainObject presetAssignmentObject)
            : base(presetAssignmentObject)
        {
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the component number.
        /// </summary>
        /// <value>
        /// The component number.
        /// </value>
        public long ComponentNumber
        {
            // The component number is a stored parameter, not read from a component object.
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.BacklightComponentNum)); }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>
        /// The type of the property.
        /// </value>
        public long PropertyType
        {
            get { return GetDefaultValue((long?)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.BacklightNVProperty)); }
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <value>
        /// The property value.
        /// </value>
        public Byte[] PropertyValue
        {
            get
            {
                // A missing parameter becomes 0 through GetValueOrDefault. In an unchecked
                // context, the cast to ushort keeps only the low 16 bits.
                ushort propertyValue = (ushort)presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.BacklightIntensity).GetValueOrDefault();
                // BitConverter.GetBytes of a ushort always yields two bytes in the machine's byte
                // order, so 0x0102 becomes {0x02, 0x01} on a little-endian machine. The assignable
                // object is passed with an as cast, so an object that is not a
                // ControlStationDevice arrives as null.
                return BitConverter.GetBytes((ushort)DomainUtilityFunctions.GetIntensityForProcessor(presetAssignment.AssignableObject as ControlStationDevice, propertyValue));
            }
        }

        /// <summary>
        /// Gets the size of the property.
        /// </summary>
        /// <value>
        /// The size of the property.
        /// </value>
        public long PropertySize
        {
            // Rebuilds PropertyValue on each read. Because that is always a two-byte array, the
            // result is always 2.
            get { return PropertyValue.Length; }
        }

        #endregion
    }
}
