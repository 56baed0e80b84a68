/*
 * Keeps a project's annotation templates, loading them from the database and creating new ones of
 * a requested kind. Fetch reloads line, note, perimeter and cloud templates from four stored
 * queries, in that order, and appends each row's template to the list. The AddNew and InsertNew
 * helpers build a template either with a given name or with the next default name from
 * GetNextObjectName. Creation and naming each switch on the same ObjectType values, so a new
 * annotation kind must be added to both CreateAnnotationTemplate and GetNextObjectName, or it
 * throws NotImplementedException. Fetch needs OwnerOfTheList already set, since it reads the
 * project's Id from it.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class AnnotationTemplateList : DomainObjectListBase<AnnotationTemplate, Project>
    {
        public AnnotationTemplateList(Project parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = "Untitled";
        }

        #region Methods

        public override void Fetch()
        {
            // The Id comes from the current owner, and the freshly fetched project replaces it
            // only after loading, so FetchAnnotationTemplates still checks IsNew and toggles
            // events on the earlier owner object.
            var projectId = OwnerOfTheList.Id;
            var projectFromCache = Project.Fetch(projectId);
            FetchAnnotationTemplates(projectId);
            OwnerOfTheList = projectFromCache;
        }

        private void FetchAnnotationTemplates(uint projectId)
        {
            // A project flagged IsNew is skipped entirely, so no query runs and the list is left
            // as it is.
            if (!OwnerOfTheList.IsNew)
            {
                // List-changed events on the project are held off while many rows are added and
                // turned back on after the last query.
                OwnerOfTheList.SuppressListChangedEvent = true;
                using (var provider = DataAccessManager.NewProjectProvider("sel_LineAnnoTemplatesOfProject"))
                {
                    provider.Add("@InpProjectId", projectId);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row becomes a template through that kind's own factory call, and
                        // the result is appended, so the list order follows query order.
                        var lineAnnotationTemplate = LineAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(lineAnnotationTemplate);
                    }
                }

                // Same pattern as the line query, so note templates always follow all line
                // templates in the list.
                using (var provider = DataAccessManager.NewProjectProvider("sel_NoteAnnoTemplatesOfProject"))
                {
                    provider.Add("@InpProjectId", projectId);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        var noteAnnotationTemplate = NoteAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(noteAnnotationTemplate);
                    }
                }

                // Perimeter templates come third, after line and note templates.
                using (var provider = DataAccessManager.NewProjectProvider("sel_PerimeterAnnoTemplatesOfProject"))
                {
                    provider.Add("@InpProjectId", projectId);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        var perimeterAnnotationTemplate = PerimeterAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(perimeterAnnotationTemplate);
                    }
                }

                // Cloud templates are read last, so they end the list.
                using (var provider = DataAccessManager.NewProjectProvider("sel_CloudAnnoTemplatesOfProject"))
                {
                    provider.Add("@InpProjectId", projectId);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        var cloudAnnotationTemplate = CloudAnnotationTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(cloudAnnotationTemplate);
                    }
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        #endregion

        #region Utilities
        /// <summary>
        /// The default name is worked out before the template exists, so it reflects only the
        /// templates already in the list.
        /// </summary>
        internal AnnotationTemplate AddNew(ObjectType childObjectType)
        {
            return AddNew(childObjectType, GetNextObjectName(childObjectType));
        }

        internal AnnotationTemplate AddNew(ObjectType childObjectType, string name)
        {
            var newAnnotationTemplate = CreateAnnotationTemplate(childObjectType, name, OwnerOfTheList);
            Add(newAnnotationTemplate);
            return newAnnotationTemplate;
        }

        /// <summary>
        /// Like AddNew, but places the new template at the given position instead of at the end.
        /// </summary>
        internal AnnotationTemplate InsertNew(ObjectType childObjectType, int index)
        {
            return InsertNew(childObjectType, index, GetNextObjectName(childObjectType));
        }

        internal AnnotationTemplate InsertNew(ObjectType childObjectType, int index, string name)
        {
            var newAnnotationTemplate = CreateAnnotationTemplate(childObjectType, name, OwnerOfTheList);
            Insert(index, newAnnotationTemplate);
            return newAnnotationTemplate;
        }

        /// <summary>
        /// Maps each supported annotation ObjectType to that class's Create call with the name and
        /// owning project; any other type throws NotImplementedException before anything is added
        /// to the list.
        /// </summary>
        private AnnotationTemplate CreateAnnotationTemplate(ObjectType childObjectType, string name, Project project)
        {
            AnnotationTemplate newAnnotationTemplate;
            switch ((ObjectType)childObjectType)
            {
                case ObjectType.LineAnnotationTemplate:
                    newAnnotationTemplate = LineAnnotationTemplate.Create(name, project);
                    break;
                case ObjectType.NoteAnnotationTemplate:
                    newAnnotationTemplate = NoteAnnotationTemplate.Create(name, project);
                    break;
                case ObjectType.PerimeterAnnotationTemplate:
                    newAnnotationTemplate = PerimeterAnnotationTemplate.Create(name, project);
                    break;
                case ObjectType.CloudAnnotationTemplate:
                    newAnnotationTemplate = CloudAnnotationTemplate.Create(name, project);
                    break;
                default:
                    throw new NotImplementedException();
            }

            return newAnnotationTemplate;
        }

        /// <summary>
        /// Each kind passes its own base text and a starting number of 1 to the base-class
        /// overload, and cloud templates pass no base text.
        /// </summary>
        internal string GetNextObjectName(ObjectType childObjectType)
        {
            switch ((ObjectType)childObjectType)
            {
                case ObjectType.LineAnnotationTemplate:
                    return GetNextObjectName("Line", 1);
                case ObjectType.NoteAnnotationTemplate:
                    return GetNextObjectName("Text", 1);
                case ObjectType.PerimeterAnnotationTemplate:
                    return GetNextObjectName("Polygon", 1);
                case ObjectType.CloudAnnotationTemplate:
                    return GetNextObjectName(string.Empty, 1);
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion
    }
}
