/*
 * Holds the ordered child areas of one floor plan node and creates new children for it. AddNew
 * appends and InsertNew places a child at an index. Both build the node with HierarchyNode.Create,
 * using the list's owner as parent, so every created child already points at the node that owns
 * this list.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    /// <summary>
    /// Defines the <see cref="HierarchyNodeList" />.
    /// </summary>
    public class HierarchyNodeList : DomainObjectListBase<HierarchyNode, FloorPlanBase>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyNodeList"/> class.
        /// </summary>
        /// <param name="parent">Parent of this list.</param>
        /// <param name="listName">Name of the list.</param>
        public HierarchyNodeList(FloorPlanBase parent, string listName)
            : base(parent, listName)
        {
            // The default item base name is set from the localized InitialHierarchyNodeName string
            // when the list is built.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InitialHierarchyNodeName);
        }

        /// <summary>
        /// The Fetch.
        /// </summary>
        public override void Fetch()
        {
        }

        /// <summary>
        /// The AddNew.
        /// </summary>
        /// <param name="name">The <see cref="name"/> name<see cref="string"/>.</param>
        /// <returns>The <see cref="HierarchyNode"/>.</returns>
        public override HierarchyNode AddNew(string name)
        {
            // The name is passed unchanged to Create, where the localized new-area title is
            // renumbered by Id.
            HierarchyNode hierarchyNode = HierarchyNode.Create(name, this.OwnerOfTheList);
            this.Add(hierarchyNode);
            return hierarchyNode;
        }

        /// <summary>
        /// The InsertNew.
        /// </summary>
        /// <param name="index">The <see cref="index"/> index<see cref="int"/>.</param>
        /// <param name="name">The <see cref="name"/> name<see cref="string"/>.</param>
        /// <returns>The <see cref="HierarchyNode"/>.</returns>
        public override HierarchyNode InsertNew(int index, string name)
        {
            HierarchyNode hierarchyNode = HierarchyNode.Create(name, this.OwnerOfTheList);
            this.Insert(index, hierarchyNode);
            return hierarchyNode;
        }
    }
}
