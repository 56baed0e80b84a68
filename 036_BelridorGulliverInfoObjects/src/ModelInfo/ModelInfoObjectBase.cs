/*
 * Provides the shared identity and device class decoding for model info objects. Derived types
 * fill in Id through InitializeFromDatabase, and equality, hashing and ToString use only that Id.
 * Two objects of different derived types with the same Id therefore compare equal. The static
 * helpers split a 32-bit device class into bytes: the top byte is the family, the next the product
 * and the third the hardware revision, and the low byte is never read. GetDeviceProduct also
 * filters the product against a fixed table of allowed products per family.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using DeviceClass = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Base class for all model info objects.
	/// </summary>
	public abstract class ModelInfoObjectBase
		: IObjectWithIdentifierAndEnumeratedType<uint, ModelInfoObjectType>
	{
		#region Final Data Members
		/// <summary>
		/// Lookup table for GetDeviceProduct: a product counts only if its family is a key here and
		/// that family's set holds it. A family missing from the keys, or one with an empty set
		/// such as the last entry, always yields UNKNOWN. Repeated values in a set initializer are
		/// absorbed by HashSet.Add without an error.
		/// </summary>
		private readonly static Dictionary<DeviceFamily, HashSet<DeviceProduct>> validOptions = new Dictionary<DeviceFamily, HashSet<DeviceProduct>>()
		// a subset of the complete list - the ones that we want in GxU
		{
			{(DeviceFamily)6, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)6, (DeviceProduct)8,
				(DeviceProduct)3, (DeviceProduct)12, (DeviceProduct)14, (DeviceProduct)15,
				(DeviceProduct)5, (DeviceProduct)7, (DeviceProduct)19, (DeviceProduct)28,
				(DeviceProduct)29}},
			{(DeviceFamily)4, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)3, (DeviceProduct)4,
				(DeviceProduct)5, (DeviceProduct)6, (DeviceProduct)12, (DeviceProduct)14,
				(DeviceProduct)15, (DeviceProduct)20, (DeviceProduct)21, (DeviceProduct)42,
				(DeviceProduct)32, (DeviceProduct)33, (DeviceProduct)38, (DeviceProduct)35,
				(DeviceProduct)31, (DeviceProduct)32, (DeviceProduct)37, (DeviceProduct)36,
				(DeviceProduct)34, (DeviceProduct)44, (DeviceProduct)49, (DeviceProduct)103,
				(DeviceProduct)7, (DeviceProduct)53, (DeviceProduct)54, (DeviceProduct)57,
				(DeviceProduct)60, (DeviceProduct)58, (DeviceProduct)61, (DeviceProduct)69,
				(DeviceProduct)68}},
			{(DeviceFamily)2, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)3}},
			{(DeviceFamily)1, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)3, (DeviceProduct)4,
				(DeviceProduct)5, (DeviceProduct)8, (DeviceProduct)15, (DeviceProduct)17,
				(DeviceProduct)16, (DeviceProduct)13, (DeviceProduct)12, (DeviceProduct)19,
				(DeviceProduct)20, (DeviceProduct)33, (DeviceProduct)34, (DeviceProduct)36,
				(DeviceProduct)37, (DeviceProduct)38, (DeviceProduct)44, (DeviceProduct)45,
				(DeviceProduct)43, (DeviceProduct)46}},
			{(DeviceFamily)8, new HashSet<DeviceProduct> {
				(DeviceProduct)2, (DeviceProduct)10, (DeviceProduct)11, (DeviceProduct)13,
				(DeviceProduct)12}},
			{(DeviceFamily)5, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)3, (DeviceProduct)4}},
			{(DeviceFamily)3, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)3, (DeviceProduct)4,
				(DeviceProduct)5, (DeviceProduct)7, (DeviceProduct)14, (DeviceProduct)13,
				(DeviceProduct)10, (DeviceProduct)17}},
			{(DeviceFamily)7, new HashSet<DeviceProduct> {
				(DeviceProduct)1}},
			{(DeviceFamily)11, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)2, (DeviceProduct)4, (DeviceProduct)5,
				(DeviceProduct)6, (DeviceProduct)7}},
			{(DeviceFamily)20, new HashSet<DeviceProduct> {
				(DeviceProduct)1}},
			{(DeviceFamily)9, new HashSet<DeviceProduct> {
				(DeviceProduct)4, (DeviceProduct)3, (DeviceProduct)2, (DeviceProduct)8,
				(DeviceProduct)10, (DeviceProduct)12, (DeviceProduct)15, (DeviceProduct)14,
				(DeviceProduct)21, (DeviceProduct)15, (DeviceProduct)19, (DeviceProduct)23,
				(DeviceProduct)40, (DeviceProduct)41, (DeviceProduct)42, (DeviceProduct)28,
				(DeviceProduct)30, (DeviceProduct)27, (DeviceProduct)29, (DeviceProduct)17,
				(DeviceProduct)11, (DeviceProduct)33, (DeviceProduct)16, (DeviceProduct)36,
				(DeviceProduct)43, (DeviceProduct)47, (DeviceProduct)48, (DeviceProduct)49,
				(DeviceProduct)50, (DeviceProduct)51}},
			{(DeviceFamily)23, new HashSet<DeviceProduct> {
				(DeviceProduct)1, (DeviceProduct)3}},
			{(DeviceFamily)22, new HashSet<DeviceProduct> {
				(DeviceProduct)3, (DeviceProduct)8, (DeviceProduct)1, (DeviceProduct)7,
				(DeviceProduct)6, (DeviceProduct)5}},
			{(DeviceFamily)28, new HashSet<DeviceProduct>(){}}
		};
		#endregion

		#region Data Members
		/// <summary>
		/// Zero means the object points at no database entry; HasValidId tests exactly this.
		/// </summary>
		uint id;
		ModelInfoObjectType objectType;
		#endregion

		#region Abstract Methods
		/// <summary>
		/// Abstract method that defines how member data is initialized from the database.
		/// </summary>
		/// <param name="reader">DataReader object that contains the information from the SQL.</param>
		protected abstract void InitializeFromDatabase(IBelridorDataReader reader);
		#endregion

		#region Construction/Deconstruction
		/// <summary>
		/// Constructor is protected so can only be accessed by derived classes.
		/// </summary>
		protected ModelInfoObjectBase (ModelInfoObjectType objectType)
		{
			// The object type is fixed at construction; only Id is assigned later, by derived
			// classes.
			this.objectType = objectType;
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Determines if two QSdevice class values match
		/// </summary>
		/// <param name="qsDeviceClass1">one qsDeviceClass value</param>
		/// <param name="qsDeviceClass2">other qsDeviceClass value</param>
		/// <returns>true if qsDeviceClass values are in the same family, and have the same "product" value,
		/// regardless of hardware revision value</returns>
		public static bool DoQSDeviceClassesMatch (uint qsDeviceClass1, uint qsDeviceClass2)
		{
			// Compares only the top 16 bits, family and product, and ignores the revision and low
			// bytes. Example: 0x04010200 and 0x0401FF07 both mask to 0x04010000, so they match;
			// 0x04020200 masks to 0x04020000 and does not.
			return (qsDeviceClass1 & 0xFFFF0000u) == (qsDeviceClass2 & 0xFFFF0000u);
		}

		/// <summary>
		/// Gets the device family type value from the qsDeviceClass value.
		/// </summary>
		/// <param name="qsDeviceClass">qsDeviceClass value</param>
		/// <returns>Device family type value</returns>
		public static DeviceFamily GetDeviceFamilyType (uint qsDeviceClass)
		{
			try
			{
				// Example: 0x04010203 masks to 0x04000000 and shifts to 4. Casting an integer to
				// an enum does not check that a named member exists, so any byte from 0 to 255 is
				// returned as is.
				DeviceFamily type = (DeviceFamily)((qsDeviceClass & 0xFF000000u) >> 24);
				return type;
			}
			catch
			{
				return DeviceFamily.Unknown;
			}
		}

		/// <summary>
		/// Gets the device type value from the qsDeviceClass value.
		/// </summary>
		/// <param name="deviceClass">qsDeviceClass value</param>
		/// <returns>Device type value</returns>
		public static DeviceClass GetDeviceClassType (uint deviceClass)
		{
			// Delegates entirely to DeviceClassUtility; no masking or filtering happens here.
			return DeviceClassUtility.GetMaskedDeviceClassType(deviceClass);
		}

		/// <summary>
		/// Gets the device product value from the qsDeviceClass value.
		/// </summary>
		/// <param name="deviceClass">qsDeviceClass value</param>
		/// <returns>device product value</returns>
		public static DeviceProduct GetDeviceProduct (uint deviceClass)
		{
			// Example: 0x04010203 gives product 0x01 and family 0x04; family 4's set contains 1,
			// so product 1 is returned. Product 2 under family 7 returns UNKNOWN, because family
			// 7's set holds only 1.
			DeviceProduct product = (DeviceProduct)((deviceClass & 0x00FF0000u) >> 16);
			DeviceFamily family = GetDeviceFamilyType(deviceClass);

			if (validOptions.TryGetValue(family, out var validProductsForFamily)
				&& validProductsForFamily.Contains(product))
			{
				return product;
			}

			return DeviceProduct.Unknown;
		}

		/// <summary>
		/// Gets the device hardware revision value from the qsDeviceClass value.
		/// </summary>
		/// <param name="qsDeviceClass">qsDeviceClass value</param>
		/// <returns>device hardware revision value</returns>
		public static byte GetDeviceHardwareRevision (uint qsDeviceClass)
		{
			// Example: 0x04010203 masks to 0x00000200 and shifts to 2; the byte cast cannot
			// overflow because the masked value is at most 255.
			return (byte)((qsDeviceClass & 0x0000FF00u) >> 8);
		}

		#endregion //Static Methods

		#region Public Properties
		/// <summary>
		/// Indicates whether this object is pointing to a valid entry in the database.
		/// </summary>
		public bool HasValidId
		{
			// Only the Id is checked; the object type and any derived data play no part.
			get { return this.Id != 0; }
		}

		/// <summary>
		/// Database unique identifier.
		/// </summary>
		public uint Id
		{
			get {
				return id;
			}
			protected set {
				id = value;
			}
		}

		/// <summary>
		/// The ModelInfoObjectType of this particular object
		/// </summary>
		public ModelInfoObjectType ObjectType {
			get {
				return objectType;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Override of Object.Equals
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns>true if objects are equal, false otherwise.</returns>
		public override bool Equals (object obj)
		{
			ModelInfoObjectBase mino = obj as ModelInfoObjectBase;
			// The as-cast makes null and objects of other types return false; ObjectType is not
			// compared.
			return mino != null && mino.Id == this.Id;
		}

		/// <summary>
		/// Returns the hash code of the current Id. This is required when overriding Equals method.
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode ()
		{
			// Hashes the same field Equals compares, so equal objects always share a hash code.
			return id.GetHashCode ();
		}

		/// <summary>
		/// Returns the unique identifier.
		/// </summary>
		/// <returns>Returns unique identifier.</returns>
		public override string ToString ()
		{
			// The invariant culture keeps the digits free of culture-specific formatting.
			return id.ToString (I18NManager.InvariantCulture);
		}
		#endregion
	}//class ModelInfoObjectBase
}// namespace
