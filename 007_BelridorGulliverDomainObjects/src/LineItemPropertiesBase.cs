/*
 * Holds the type-specific part of a line item: model number, description, color, and how those
 * columns are read from and written to the project database. LineItem keeps one instance and
 * replaces it with another subclass when its type changes.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	abstract class LineItemPropertiesBase
	{
		/// <summary>
		/// Set by subclass constructors to the item they belong to.
		/// </summary>
		protected LineItem owner;

		/// <summary>
		/// Model Number associated to this LineItem
		/// </summary>
		public abstract string ModelNumber
		{
			get;
			set;
		}

		/// <summary>
		/// Description associated to this LineItem
		/// </summary>
		public abstract string Description
		{
			get;
			set;
		}

		/// <summary>
		/// Color associated to this LineItem
		/// </summary>
		public abstract string Color
		{
			get;
			set;
		}

		/// <summary>
		/// Decides which subclass LineItem casts to; its numeric value is what gets stored and
		/// compared on load.
		/// </summary>
		public abstract LineItemPropertiesType LineItemPropertiesType
		{
			get;
		}

		public LineItem Owner
		{
			get
			{
				return owner;
			}
		}

		/// <summary>
		/// Initialize the Line Item Properties from database
		/// </summary>
		/// <param name="reader">Database Reader</param>
		internal abstract void InitializeFromDatabase(IBelridorDataReader reader);

		/// <summary>
		/// Write the Line Item Properties into the database
		/// </summary>
		/// <param name="writer">Database Writer</param>
		internal abstract void WriteProperties(IWriter writer);

		/// <summary>
		/// Get the string representation of the Id of the ModelInfo class that is passed in.
		/// </summary>
		/// <param name="modelInfoObjectBase">
		/// ModelInfo object, which could be an object of class ModelInfo, FamilyInfo, 
		/// CategoryInfo and so on.
		/// </param>
		/// <returns>String representation of the ID. If the argument is null, then returns an empty string</returns>
		internal string GetIdAsString(ModelInfoObjectBase modelInfoObjectBase)
		{
			// A null argument gives an empty string, otherwise the Id's string form, so an info
			// object with Id 42 gives "42".
			if (modelInfoObjectBase == null)
			{
				return string.Empty;
			}
			return modelInfoObjectBase.Id.ToString();
		}
	}
}
