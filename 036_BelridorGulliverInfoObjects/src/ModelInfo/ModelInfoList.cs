/*
 * Loads a model list from the model database by list type id and turns each returned row into a
 * ModelInfo obtained from the controller. Loaded lists are kept in the controller's shared object
 * cache, so later fetches for the same id reuse one instance. Fetch is the only way in: it checks
 * the cache, or else builds an empty list and runs DBFetch. It keeps the result only if at least
 * one row set a nonzero Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Class that contains various kinds of lists.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification ="IDBProvider is disposed nested")]
	public class ModelInfoList : ModelInfoObjectBase
	{
		ProductInfoModelInfoListType listType;
		List<ModelInfo> memberList;

		#region Construction/Deconstruction
		/// <summary>
		/// Constructor is private so can only be accessed via static methods.
		/// </summary>
		ModelInfoList ()
			: base (ModelInfoObjectType.ModelInfoList)
		{
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Type of list
		/// </summary>
		public ProductInfoModelInfoListType ListType
		{
			get {
				return listType;
			}
		}

		/// <summary>
		/// Collection of ModelInfo objects contained in this list.
		/// </summary>
		public ReadOnlyCollection<ModelInfo> MemberList
		{
			get {
				// Each call wraps the underlying list in a new read-only view, so callers see the
				// current members but cannot add or remove any.
				return memberList.AsReadOnly ();
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Static method to fetch {@link ModelInfoList} from the database.
		/// </summary>
		/// <param name="id">id of the list to be fetched (corresponds to {@link ProductInfoModelInfoListType})</param>
		/// <returns>fetched {@link ModelInfoList} if the id defines a valid list, null otherwise.</returns>
		public static ModelInfoList Fetch (uint id)
		{
			ModelInfoList modelInfoList = (ModelInfoList)ModelInfoController.GetController ().ModelInfoObjectCache.Get (ModelInfoObjectType.ModelInfoList, id);
			if (modelInfoList == null) {
				modelInfoList = new ModelInfoList ();
				// When the query returns no rows, Id stays at zero, so HasValidId turns the result
				// into null and nothing is cached.
				modelInfoList.DBFetch (id);
				if (!modelInfoList.HasValidId) {
					modelInfoList = null;
				} else {
					// Only lists with a valid Id are cached, so an id that found no rows is
					// queried again on every Fetch.
					ModelInfoController.GetController ().ModelInfoObjectCache.Add (modelInfoList);
				}
			}
			return modelInfoList;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Method to fill in the object information from the SQL database.
		/// </summary>
		/// <param name="id">id of the node to obtain information for.</param>
		protected void DBFetch (uint id)
		{
			// Set before the query so ListType holds the requested id even for an empty result;
			// the list must also exist before InitializeFromDatabase appends to it.
			listType = (ProductInfoModelInfoListType)id;
			memberList = new List<ModelInfo> ();

			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider ("sel_ModelInfoList", true))
			{
				provider.Add ("@ModelInfoListTypeID", id);
				IBelridorDataReader reader = provider.ExecuteReader ();
				while (reader.Read ()) {
					InitializeFromDatabase (reader);
				}
			}
		}

		/// <summary>
		/// Initialize the information after adding to the cache.
		/// </summary>
		/// <param name="reader">Data Reader from SQL.</param>
		protected override void InitializeFromDatabase (IBelridorDataReader reader)
		{
			// Id is overwritten by every row and ends with the last row's value; with zero rows it
			// is never set.
			this.Id = reader.GetNotNullUInt32 ("ModelInfoListTypeID");
			// Members keep the reader's row order, one ModelInfo per row.
			this.memberList.Add (ModelInfoController.GetController ().GetModelInfo (reader.GetNotNullUInt32 ("ModelInfoID")));
		}
		#endregion
	}//Class ModelInfoList
}//Namespace
