/*
 * Written for the build: GraphicalDataFactory creates and loads it for a linear switch leg, the leg stores it as JSON
 * in its GraphicalData column, and the cable validators, the BOM, 020's floor plan and 047's cable pop-up read it;
 * the first commit declares it nowhere. It holds one OblaniaCableData per graphical fixture assignment of the leg, in
 * circuit order (SortOrder 0 to n-1). Update with no argument follows the leg's fixture assignments (new ones go to
 * the end, removed ones are dropped); Update with a map of assignment to order (UpdateCircuitOrderCommand) sets the
 * order. CloneInternal copies the cables onto the pasted copy of the leg.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OblaniaLoadGraphicalData : IGraphicalData
    {
        [JsonProperty]
        private List<OblaniaCableData> cables = new List<OblaniaCableData>();

        private ProjectDomainObjectBase associatedDomainObject;

        [JsonConstructor]
        private OblaniaLoadGraphicalData()
        {
        }

        public OblaniaLoadGraphicalData(ProjectDomainObjectBase associatedDomainObject)
        {
            AssociatedDomainObject = associatedDomainObject;
            Update();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The switch leg; set after loading, it links each cable back to this data.</summary>
        public ProjectDomainObjectBase AssociatedDomainObject
        {
            get { return associatedDomainObject; }
            set
            {
                associatedDomainObject = value;
                cables.ForEach(cable => cable.Owner = this);
            }
        }

        /// <summary>The cables as IList&lt;OblaniaCableData&gt;, the only kind of data this holds; default otherwise.</summary>
        public T GetGraphicalData<T>()
        {
            return cables is T data ? data : default(T);
        }

        public IEnumerable<IGraphicalDomainObject> GetSortedGraphicalObjects()
        {
            return cables.OrderBy(cable => cable.SortOrder)
                .Select(cable => cable.AssociatedGraphicalDomainObject)
                .Where(graphicalObject => graphicalObject != null);
        }

        public IEnumerable<IGraphicalDataPreValidator> GetPreValidators()
        {
            yield return new CircuitOrderValidator();
        }

        public IEnumerable<IGraphicalDataValidator> GetValidators(params object[] parameters)
        {
            yield return new OblaniaTotalCableLengthValidator();
        }

        public void CloneInternal()
        {
            if (associatedDomainObject == null ||
                !ClipboardContext.Instance.Cache.TryGetValue(associatedDomainObject, out object clone) ||
                !(clone is SwitchLeg clonedSwitchLeg) ||
                !(clonedSwitchLeg.GraphicalData is OblaniaLoadGraphicalData clonedData))
            {
                return;
            }

            clonedData.Update();
            foreach (OblaniaCableData cable in cables)
            {
                FixtureAssignment fixtureAssignment = cable.AssociatedGraphicalDomainObject?.AssociatedDomainObject;
                if (fixtureAssignment != null &&
                    ClipboardContext.Instance.Cache.TryGetValue(fixtureAssignment, out object clonedAssignment) &&
                    clonedAssignment is FixtureAssignment clonedFixtureAssignment &&
                    clonedFixtureAssignment.GetAssignedGraphicalObject() is GraphicalFixtureAssignment clonedGraphicalObject)
                {
                    OblaniaCableData clonedCable = clonedData.cables.FirstOrDefault(c => c.AssociatedGraphicalDomainObject == clonedGraphicalObject);
                    if (clonedCable != null)
                    {
                        clonedCable.SortOrder = cable.SortOrder;
                        clonedCable.OblaniaCableInfo = cable.OblaniaCableInfo;
                    }
                }
            }

            clonedData.Renumber();
        }

        public void Update(params object[] parameters)
        {
            if (parameters != null && parameters.Length > 0 && parameters[0] is IDictionary<GraphicalFixtureAssignment, ushort> newOrder)
            {
                foreach (OblaniaCableData cable in cables)
                {
                    if (cable.AssociatedGraphicalDomainObject != null && newOrder.TryGetValue(cable.AssociatedGraphicalDomainObject, out ushort order))
                    {
                        cable.SortOrder = order;
                    }
                }
            }
            else if (associatedDomainObject is SwitchLeg switchLeg)
            {
                List<GraphicalFixtureAssignment> assigned = switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().ToList();
                cables.RemoveAll(cable => !assigned.Contains(cable.AssociatedGraphicalDomainObject));
                foreach (GraphicalFixtureAssignment graphicalObject in assigned)
                {
                    if (!cables.Any(cable => cable.AssociatedGraphicalDomainObject == graphicalObject))
                    {
                        cables.Add(new OblaniaCableData(this, graphicalObject, (ushort)cables.Count));
                    }
                }
            }

            Renumber();
            OnPropertyChanged(string.Empty);
        }

        /// <summary>Graphical fixture assignment of the leg with that id.</summary>
        internal GraphicalFixtureAssignment FindGraphicalObject(uint id)
        {
            return (associatedDomainObject as SwitchLeg)?.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().FirstOrDefault(g => g.Id == id);
        }

        internal void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Renumber()
        {
            ushort order = 0;
            foreach (OblaniaCableData cable in cables.OrderBy(cable => cable.SortOrder).ToList())
            {
                cable.SortOrder = order++;
            }
        }
    }
}
