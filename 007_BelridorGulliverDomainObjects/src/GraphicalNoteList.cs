/*
 * Holds the notes that belong to one graphical parent. It loads them by parent id, and new notes
 * can be added to it. Fetch queries the database only for an owner that is not new. The loading
 * loop reuses cached notes and keeps only those whose parent is this owner. The AddNew and
 * InsertNew overloads generate a name when none is given, build the note through
 * GraphicalNote.Create with the owner as parent, and append it or insert it at an index.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	public class GraphicalNoteList : DomainObjectListBase <GraphicalNote, GraphicalDomainObjectBase>
	{
		public GraphicalNoteList (
			GraphicalDomainObjectBase parent,
			string listName
		) :
			base (parent, listName)
		{
			DefaultItemBaseName = "Contractor";
		}


		/// <summary>
		/// Throws when the list has no owner; for a new owner nothing is loaded and the list is
		/// left as it is.
		/// </summary>
		public override void Fetch()
		{
			if (OwnerOfTheList == null)
			{
				throw new BelridorException (I18NStringKey.GraphicalNoteItemNotExpectedException);
			}
			if (!OwnerOfTheList.IsNew)
			{
				FetchGraphicalNoteList (OwnerOfTheList.Id);
			}
		}


        private void FetchGraphicalNoteList(uint parentId)
		{
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalNoteInParent"))
			{
				// Selects rows by parent id only, so the loop below still checks each note's
				// parent.
				dbProvider.Add ("@InpParentID", parentId);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

				// Suppress the ListChanged firing.
				OwnerOfTheList.SuppressListChangedEvent = true;
				try
				{
					while (reader.Read())
					{
						GraphicalNote graphicalNote = GraphicalNote.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        // Skips null results, which are ids pending deletion, and cached notes whose
                        // parent is a different object.
                        if(graphicalNote != null && graphicalNote.BelridorParent.Id == OwnerOfTheList.Id)
                        {
                            Add(graphicalNote);
                        }
					}
				}
				finally
				{
					// Turned back on after every row has been added, or when loading fails.
					OwnerOfTheList.SuppressListChangedEvent = false;
				}
			}
		}


        /// <summary>
        /// The overloads without a name take the next generated object name.
        /// </summary>
        public GraphicalNote AddNew(IShapeData shapeData, GraphicalNoteType graphicalNoteType)
        {
			return AddNew(GetNextObjectName (3), shapeData, graphicalNoteType);
		}

        public GraphicalNote AddNew(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
	        return AddNew(GetNextObjectName(3), shapeData, annotationTemplate);
        }

        public GraphicalNote InsertNew(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
	        return InsertNew(index, GetNextObjectName(3), shapeData, annotationTemplate);
        }

        public GraphicalNote AddNew(string name, IShapeData shapeData, GraphicalNoteType graphicalNoteType)
        {
			GraphicalNote graphicalNote = GraphicalNote.Create (name, shapeData, graphicalNoteType, OwnerOfTheList);
			Add(graphicalNote);

			return graphicalNote;
		}

		public GraphicalNote AddNew(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
		{
			GraphicalNote graphicalNote = GraphicalNote.Create (name, shapeData, annotationTemplate, OwnerOfTheList);
			Add(graphicalNote);
			return graphicalNote;
		}

		public GraphicalNote InsertNew(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
		{
			GraphicalNote graphicalNote = GraphicalNote.Create(name, shapeData, annotationTemplate, OwnerOfTheList);
			// Inserts at index instead of appending, so the position in the list is chosen by the
			// caller.
			Insert(index, graphicalNote);
			return graphicalNote;
		}
	}
}
