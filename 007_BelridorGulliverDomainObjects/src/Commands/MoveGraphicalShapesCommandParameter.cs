/*
 * Describes a batch move as a map from a parent-area entry to the child-object entries to be moved
 * into it. Each entry pairs a project object with optional new drawing data. Callers fill the map
 * with AddGraphicalObjectsToMove and then read it back per area, filtered by type, or flattened.
 * GraphicalDomainObjectParameter does not override equality, so keys match by reference, and two
 * separate entries for the same area become two keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class MoveGraphicalShapesCommandParameter
    {
        /// <summary>
        /// Keyed by parameter instance, not by area; GetChildObjectsParamToMoveIn resolves an Area
        /// by scanning the keys.
        /// </summary>
        private Dictionary<GraphicalDomainObjectParameter, List<GraphicalDomainObjectParameter>> parentAreaToChildObjectsMap = new Dictionary<GraphicalDomainObjectParameter, List<GraphicalDomainObjectParameter>>();

        public MoveGraphicalShapesCommandParameter()
        {

        }

        public void AddGraphicalObjectsToMove(GraphicalDomainObjectParameter parentArea, List<GraphicalDomainObjectParameter> childObjectsToMove)
        {
            // For an existing key the new children are appended to the stored list. For a new key
            // the caller's list is stored itself, so later additions for that key also grow the
            // caller's list.
            if (this.parentAreaToChildObjectsMap.ContainsKey(parentArea))
            {
                this.parentAreaToChildObjectsMap[parentArea].AddRange(childObjectsToMove);
            }
            else
            {
                this.parentAreaToChildObjectsMap.Add(parentArea, childObjectsToMove);
            }
        }

        public ReadOnlyCollection<GraphicalDomainObjectParameter> GetAllAffectedAreas()
        {
            // Returns a snapshot of the keys, so later additions do not change a collection
            // already returned.
            return this.parentAreaToChildObjectsMap.Keys.ToList().AsReadOnly();
        }

        #region public ReadOnlyCollection<GraphicalDomainObjectParameter> GetChildObjectsParamToMoveIn(Area parentArea)
        /// <summary>
        /// Gets the child objects param to move in.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        public ReadOnlyCollection<GraphicalDomainObjectParameter> GetChildObjectsParamToMoveIn(Area parentArea)
        {
            // Matches a key whose object is the area itself, or a GraphicalArea whose associated
            // domain object is the area. Only the first match in dictionary order is used;
            // children listed under other matching keys are not returned.
            var pair = this.parentAreaToChildObjectsMap.FirstOrDefault(kvp => kvp.Key.GraphicalDomainObject.Equals(parentArea) || kvp.Key.GraphicalDomainObject is GraphicalArea && ((GraphicalArea)kvp.Key.GraphicalDomainObject).AssociatedDomainObject.Equals(parentArea));
            // FirstOrDefault yields a default pair with a null Value when nothing matches, so the
            // result is null rather than empty in that case.
            return pair.Value == null ? null : pair.Value.ToList().AsReadOnly();
        }
        #endregion

        #region public IEnumerable<T> GetChildObjectsToMoveIn<T>(Area parentArea) where T : GraphicalDomainObjectBase
        /// <summary>
        /// Gets the child objects to move in.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        public IEnumerable<T> GetChildObjectsToMoveIn<T>(Area parentArea) where T : GraphicalDomainObjectBase
        {
            var paramChildObjects = GetChildObjectsParamToMoveIn(parentArea);

            // Gives an empty list when the area has no entry. OfType drops objects that are not of
            // type T, including null ones.
            return paramChildObjects == null ? new List<T>() : paramChildObjects.Select(objectParam => { return objectParam.GraphicalDomainObject; }).OfType<T>();
        }
        #endregion

        #region public ReadOnlyCollection<GraphicalDomainObjectBase> GetAllChildObjectsToMove()
        /// <summary>
        /// Gets all child objects to move.
        /// </summary>
        public ReadOnlyCollection<GraphicalDomainObjectBase> GetAllChildObjectsToMove()
        {
            // Flattens the children of every area and keeps duplicates. A child whose object is
            // not a GraphicalDomainObjectBase causes the cast to throw InvalidCastException.
            return this.parentAreaToChildObjectsMap.SelectMany(keyValue => keyValue.Value).Select(parameter => { return (GraphicalDomainObjectBase)parameter.GraphicalDomainObject; }).ToList().AsReadOnly();
        }
        #endregion
    }

    public class GraphicalDomainObjectParameter
    {
        private ProjectDomainObjectBase graphicalObject;

        /// <summary>
        /// Null when the constructor without drawing data is used.
        /// </summary>
        private IDrawingData newDrawingData;

        public GraphicalDomainObjectParameter(ProjectDomainObjectBase graphicalObject, IDrawingData newDrawingData)
        {
            this.graphicalObject = graphicalObject;
            this.newDrawingData = newDrawingData;
        }

        public GraphicalDomainObjectParameter(ProjectDomainObjectBase graphicalObject)
            : this(graphicalObject, null)
        {

        }

        public ProjectDomainObjectBase GraphicalDomainObject
        {
            get
            {
                return this.graphicalObject;
            }
        }

        public IDrawingData NewDrawingData
        {
            get
            {
                return this.newDrawingData;
            }
        }

    }
}
