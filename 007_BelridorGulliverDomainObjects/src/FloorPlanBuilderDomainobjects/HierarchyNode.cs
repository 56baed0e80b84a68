/*
 * Represents an area in the floor plan tree that owns an ordered list of child areas. Public edits
 * such as add, insert and delete are wrapped in command objects that are executed at once, while
 * the internal overrides make the actual changes to childNodes. Recursive walks collect
 * descendants of a given object type, optionally filtered by a user's area associations, and
 * rebuild a cloned copy of the subtree under a new parent. Page, image, zoom and measurement
 * settings are copied between nodes, changed by name through SetPropertyInternal, written by
 * WriteProperties and read back by InitializeFromDatabase.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FloorPlanBuilder.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    /// <summary>
    /// Defines the <see cref="HierarchyNode" />
    /// </summary>
    [BelridorLogging()]
    public class HierarchyNode : FloorPlanBase
    {
        #region Fields

        /// <summary>
        /// Defines the childNodes
        /// </summary>
        private HierarchyNodeList childNodes;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyNode"/> class.
        /// </summary>
        protected HierarchyNode() : base()
        {
            // Clone and the parameterless Create use this path. The node gets a fixed object type
            // and an empty child list, and the caller copies in the remaining values.
            this.ObjectType = Infrastructure.DomainObjectFramework.ObjectType.HierarchyNode;
            this.childNodes = new HierarchyNodeList(this, "Children");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyNode"/> class.
        /// </summary>
        /// <param name="objType">The <see cref="Infrastructure.DomainObjectFramework.ObjectType"/> object type<see cref="Infrastructure.DomainObjectFramework.ObjectType"/></param>
        /// <param name="hierarchyNodeName">The <see cref="hierarchyNodeName"/> hierarchy Node Name<see cref="string"/></param>
        /// <param name="parent">The <see cref="parent"/> Parent node<see cref="FloorPlanBase"/></param>
        protected HierarchyNode(Infrastructure.DomainObjectFramework.ObjectType objType, string hierarchyNodeName, FloorPlanBase parent) :
            base(objType, hierarchyNodeName, parent)
        {
            // This runs after the base constructor has set Name and Id. A node given the localized
            // new-area title is renamed to the prefix plus its Id padded to at least three digits,
            // so Id 7 becomes the prefix followed by 007, while Id 1234 stays 1234.
            if (this.Name.Equals(stringManager.GetString(I18NStringKey.TitleNewArea)))
            {
                this.Name = stringManager.GetString(I18NStringKey.TitleNewAreaPrefix) + " " + string.Format("{0:000}", (this.Id));
            }

            this.childNodes = new HierarchyNodeList(this, "Children");
            this.IsImageAssociated = false;
        }

        /// <summary>
        /// The Create
        /// </summary>
        /// <param name="hierarchyNodeName">The <see cref="hierarchyNodeName"/> hierarchy node name<see cref="string"/></param>
        /// <param name="parent">The <see cref="FloorPlanBase"/> parent<see cref="FloorPlanBase"/></param>
        /// <returns>The <see cref="HierarchyNode"/></returns>
        public static HierarchyNode Create(string hierarchyNodeName, FloorPlanBase parent)
        {
            return new HierarchyNode(Infrastructure.DomainObjectFramework.ObjectType.HierarchyNode, hierarchyNodeName, parent);
        }

        /// <summary>
        /// The Create
        /// </summary>
        /// <returns>The <see cref="HierarchyNode"/></returns>
        public static HierarchyNode Create()
        {
            return new HierarchyNode();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The AddChildNode
        /// </summary>
        /// <param name="child">The <see cref="FloorPlanBase"/> child<see cref="FloorPlanBase"/></param>
        public void AddChildNode(FloorPlanBase child)
        {
            // Each public edit wraps the change in a command object and executes it at once. This
            // method never touches childNodes itself.
            AddChildCommand command = new AddChildCommand(this, child);
            command.Execute();
        }

        /// <summary>
        /// The AddNewChildNode
        /// </summary>
        /// <returns>The <see cref="FloorPlanBase"/></returns>
        public FloorPlanBase AddNewChildNode()
        {
            // The child is requested under the localized new-area title.
            NewChildCommand command = new NewChildCommand(this, stringManager.GetString(I18NStringKey.TitleNewArea));
            command.Execute();
            // The last entry of the child list is returned, or null when the list is still empty
            // after the command.
            if (this.childNodes.Count > 0)
            {
                return this.childNodes[this.childNodes.Count - 1];
            }

            return null;
        }

        /// <summary>
        /// The AddNewChildNode
        /// </summary>
        /// <param name="childName">The <see cref="childName"/> child name<see cref="string"/></param>
        public void AddNewChildNode(string childName)
        {
            // Unlike the parameterless overload, this one does not return the created node.
            NewChildCommand command = new NewChildCommand(this, childName);
            command.Execute();
        }

        /// <summary>
        /// The DeleteChildNode
        /// </summary>
        /// <param name="child">The <see cref="FloorPlanBase"/> child<see cref="FloorPlanBase"/></param>
        public void DeleteChildNode(FloorPlanBase child)
        {
            DeleteChildCommand command = new DeleteChildCommand(this, child);
            command.Execute();
        }

        /// <summary>
        /// The InsertChildNode
        /// </summary>
        /// <param name="child">The <see cref="FloorPlanBase"/> child<see cref="FloorPlanBase"/></param>
        /// <param name="index">The <see cref="index"/> index<see cref="int"/></param>
        public void InsertChildNode(FloorPlanBase child, int index)
        {
            // This follows the same command pattern as AddChildNode, with the target position
            // carried by the command.
            InsertChildCommand command = new InsertChildCommand(this, child, index);
            command.Execute();
        }

        /// <summary>
        /// The DeepCopy
        /// </summary>
        /// <param name="hNode">The <see cref="HierarchyNode"/> hnode<see cref="HierarchyNode"/></param>
        public override void DeepCopy(HierarchyNode hNode)
        {
            // Base values are copied first. Then this node's name, association, shape, page,
            // image, zoom, page type, background mode, measurement and audit values overwrite
            // those on hNode. No child nodes are copied in this method.
            base.DeepCopy(hNode);
            hNode.HierarchyNodeName = HierarchyNodeName;
            hNode.AssociationId = this.AssociationId;
            hNode.ShapeId = this.ShapeId;
            hNode.PageHeight = this.PageHeight;
            hNode.PageWidth = this.PageWidth;
            hNode.ImageWidth = this.ImageWidth;
            hNode.ImageHeight = this.ImageHeight;
            hNode.ImageLeft = this.ImageLeft;
            hNode.ImageTop = this.ImageTop;
            hNode.IsImageAssociated = this.IsImageAssociated;
            hNode.ZoomRectBounds = this.ZoomRectBounds;
            hNode.ZoomValue = this.ZoomValue;
            hNode.NodePageType = this.NodePageType;
            hNode.IsBackgroundConfigurationMode = this.IsBackgroundConfigurationMode;
            hNode.MeasurementLength = this.MeasurementLength;
            hNode.MeasurementUnits = this.MeasurementUnits;
            hNode.IsValidPageAssociation = this.IsValidPageAssociation;
            hNode.IsValidHotspotAssociation = this.IsValidHotspotAssociation;
        }

        /// <summary>
        /// Defines the <see cref="propertyName" />
        /// </summary>
        /// <param name="propertyValue">The <see cref="propertyValue"/> Property Value<see cref="object"/></param>
        /// <returns>The <see cref="object"/></returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Sets one property by name and returns its previous value, so the caller can keep it.
            // An unknown name changes nothing and returns null. Names are matched with string
            // Equals, which is ordinal and case-sensitive.
            object str = null;
            if (propertyName.Equals("HierarchyNodeName"))
            {
                str = this.HierarchyNodeName;
                this.HierarchyNodeName = (string)propertyValue;
            }
            else if (propertyName.Equals("Name"))
            {
                // Name is an alias of HierarchyNodeName: both return the old name and write
                // through the same setter.
                str = this.HierarchyNodeName;
                this.HierarchyNodeName = (string)propertyValue;
            }
            else if (propertyName.Equals("AssociationId"))
            {
                str = this.AssociationId;
                // Values set through Convert, such as AssociationId, also accept strings or other
                // numeric types.
                this.AssociationId = Convert.ToUInt32(propertyValue);
            }
            else if (propertyName.Equals(nameof(ShapeId)))
            {
                str = this.ShapeId;
                this.ShapeId = Convert.ToInt32(propertyValue);
            }
            else if (propertyName.Equals("PageHeight"))
            {
                str = this.PageHeight;
                // The direct casts here and for the image and zoom values unbox, so the value must
                // be boxed as exactly double or int. For example, a boxed int passed for
                // PageHeight throws InvalidCastException.
                this.PageHeight = (double)propertyValue;
            }
            else if (propertyName.Equals(nameof(PageWidth)))
            {
                str = this.PageWidth;
                this.PageWidth = (double)propertyValue;
            }
            else if (propertyName.Equals(nameof(ImageWidth)))
            {
                str = this.ImageWidth;
                this.ImageWidth = (int)propertyValue;
            }
            else if (propertyName.Equals(nameof(ImageHeight)))
            {
                str = this.ImageHeight;
                this.ImageHeight = (int)propertyValue;
            }
            else if (propertyName.Equals("ImageLeft"))
            {
                str = this.ImageLeft;
                this.ImageLeft = (int)propertyValue;
            }
            else if (propertyName.Equals("ImageTop"))
            {
                str = this.ImageTop;
                this.ImageTop = (int)propertyValue;
            }
            else if (propertyName.Equals("IsImageAssociated"))
            {
                str = this.IsImageAssociated;
                this.IsImageAssociated = Convert.ToBoolean(propertyValue);
            }
            else if (propertyName.Equals("ZoomRectBounds"))
            {
                str = this.ZoomRectBounds;
                this.ZoomRectBounds = (Rectangle)propertyValue;
            }
            else if (propertyName.Equals("ZoomValue"))
            {
                str = this.ZoomValue;
                this.ZoomValue = (int)propertyValue;
            }
            else if (propertyName.Equals("NodePageType"))
            {
                str = this.NodePageType;
                this.NodePageType = (PageType)propertyValue;
            }
            else if (propertyName.Equals("IsBackgroundConfigurationMode"))
            {
                str = this.IsBackgroundConfigurationMode;
                this.IsBackgroundConfigurationMode = (bool)propertyValue;
            }
            else if (propertyName.Equals(nameof(MeasurementLength)))
            {
                str = this.MeasurementLength;
                this.MeasurementLength = Convert.ToSingle(propertyValue);
            }
            else if (propertyName.Equals(nameof(MeasurementUnits)))
            {
                str = this.MeasurementUnits;
                // The value is converted to int first and then cast to Units. Any integer is
                // accepted, even one that matches no Units member.
                this.MeasurementUnits = (Units)Convert.ToInt32(propertyValue);
            }
            else if (propertyName.Equals(nameof(IsValidPageAssociation)))
            {
                str = this.IsValidPageAssociation;
                this.IsValidPageAssociation = (AuditStatus)propertyValue;
            }
            else if (propertyName.Equals(nameof(IsValidHotspotAssociation)))
            {
                str = this.IsValidHotspotAssociation;
                this.IsValidHotspotAssociation = (AuditStatus)propertyValue;
            }

            return str;
        }

        /// <summary>
        /// The GetChildIndex
        /// </summary>
        /// <param name="child">The <see cref="FloorPlanBase"/> child<see cref="FloorPlanBase"/></param>
        /// <returns>The <see cref="int"/></returns>
        public override int GetChildIndex(FloorPlanBase child)
        {
            // child is cast to HierarchyNode before the lookup, so passing any other FloorPlanBase
            // type throws InvalidCastException. A child that is not in the list is logged and
            // reported as -1.
            if (this.childNodes.Contains((HierarchyNode)child))
            {
                return this.childNodes.IndexOf((HierarchyNode)child);
            }
            else
            {
                Log.LogInformation("'HierarchyNode.cs:' Negative index came for Hierarcy Node for '{NodeName}' This child node is not present in the 'childNodes' list", ((HierarchyNode)child).Name);
                return -1;
            }
        }

        /// <summary>
        /// The HasChildren
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool HasChildren()
        {
            if (this.childNodes.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The IsDescendantOf
        /// </summary>
        /// <param name="parentNode">The <see cref="FloorPlanBase"/> parentNode<see cref="FloorPlanBase"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool IsDescendantOf(FloorPlanBase parentNode)
        {
            // The walk starts at the direct parent, so a node is never its own descendant. Each
            // step climbs through BelridorParent until it reaches parentNode or the root. For C
            // under B under A, C.IsDescendantOf(A) visits B, then A, and returns true. A null
            // parentNode walks to the root and returns false.
            FloorPlanBase parent = this.Parent;
            while (parent != null && parent != parentNode)
            {
                parent = parent.BelridorParent as FloorPlanBase;
            }

            if (parent != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The GetChildrenByObjectType
        /// </summary>
        /// <param name="saveList">The <see cref="List<FloorPlanBase>"/> save List<see cref="List<FloorPlanBase>"/></param>
        /// <param name="objType">The <see cref="Infrastructure.DomainObjectFramework.ObjectType"/> obj Type<see cref="Infrastructure.DomainObjectFramework.ObjectType"/></param>
        public override void GetChildrenByObjectType(List<FloorPlanBase> saveList, Infrastructure.DomainObjectFramework.ObjectType objType)
        {
            // The walk is depth-first in list order. A matching child is added before its own
            // subtree is searched, and every child is descended into whether it matched or not.
            // There is no check for items already in saveList.
            foreach (FloorPlanBase item in this.childNodes)
            {
                if (item.ObjectType == objType)
                {
                    saveList.Add(item);
                }

                // Now call the children
                item.GetChildrenByObjectType(saveList, objType);
            }
        }

        /// <summary>
        /// The GetChildrenByObjectType
        /// </summary>
        /// <param name="saveList">The <see cref="List<FloorPlanBase>"/> save List<see cref="List<FloorPlanBase>"/></param>
        /// <param name="objType">The <see cref="Infrastructure.DomainObjectFramework.ObjectType"/> obj Type<see cref="Infrastructure.DomainObjectFramework.ObjectType"/></param>
        /// <param name="AreAllAreasAvailable">The <see cref="AreAllAreasAvailable"/> are All Areas Available<see cref="bool"/></param>
        /// <param name="userAreaAssociationDictionary">The <see cref="userAreaAssociationDictionary"/> user Area Association Dictionary<see cref="Dictionary<Area, UserAreaAssociation>"/></param>
        public override void GetChildrenByObjectType(List<FloorPlanBase> saveList, Infrastructure.DomainObjectFramework.ObjectType objType, bool AreAllAreasAvailable, Dictionary<Area, UserAreaAssociation> userAreaAssociationDictionary)
        {
            // When all areas are available, the search is the unfiltered overload.
            if (AreAllAreasAvailable)
            {
                GetChildrenByObjectType(saveList, objType);
                return;
            }

            foreach (FloorPlanBase item in this.childNodes)
            {
                if (item.ObjectType == objType)
                {
                    // A node of the requested type is kept when its associated area is a key of
                    // userAreaAssociationDictionary, or is related to one of the keys by descent
                    // in either direction.
                    if (item.AssociationId != 0)
                    {
                        // Area.Fetch resolves the association to an Area, which is then used as
                        // the dictionary key.
                        Area area = Area.Fetch(item.AssociationId);
                        if (userAreaAssociationDictionary.ContainsKey(area))
                        {
                            if (!saveList.Contains(item))
                            {
                                saveList.Add(item);
                            }
                        }
                        else
                        {
                            // Do a check if this node has parents (or) child is assigned to user access
                            foreach (KeyValuePair<Area, UserAreaAssociation> vpKey in userAreaAssociationDictionary)
                            {
                                // First Let us see if current read node is above in hierarchy or below.
                                Area userArea = vpKey.Key;

                                // Both directions are tested, so an area under a user area
                                // qualifies, and so does an area with a user area under it. The
                                // Contains check stops a node that matches several user areas from
                                // being added twice.
                                if (area.IsDescendantOf(userArea) || userArea.IsDescendantOf(area))
                                {
                                    if (!saveList.Contains(item))
                                    {
                                        saveList.Add(item);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A node with AssociationId 0 is always kept when its type matches.
                        if (!saveList.Contains(item))
                        {
                            saveList.Add(item);
                        }
                    }
                }

                // The recursion runs for every child with the same filter, so a node that is
                // excluded can still have descendants that qualify.
                item.GetChildrenByObjectType(saveList, objType, AreAllAreasAvailable, userAreaAssociationDictionary);
            }
        }

        /// <summary>
        /// Clones the current node and its descendants under the given parent. Required for Start-from-copy projects
        /// </summary>
        /// <param name="parent">The <see cref="parent"/> Parent<see cref="FloorPlanBase"/></param>
        public override void GenerateDuplicateProjectHierarchy(ref FloorPlanBase parent)
        {
            // Clone copies this node's values, including its Id, and starts with an empty child
            // list. The copy is pointed at parent through a ReferenceLazyLoad wrapper and appended
            // to parent's children before this node's children are duplicated, so the copied
            // subtree keeps the original order.
            HierarchyNode currNode = (HierarchyNode)this.Clone();
            currNode.SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>((DomainObjectBase)parent));

            // Add it to parent
            parent.MoveChildInternal(currNode);
            foreach (HierarchyNode child in this.childNodes)
            {
                // ref needs a variable of exactly the FloorPlanBase type, so currNode is copied
                // into tmpParent. Anything the callee assigns to it through ref is seen only by
                // this loop iteration.
                FloorPlanBase tmpParent = currNode;
                child.GenerateDuplicateProjectHierarchy(ref tmpParent);
            }
        }

        /// <summary>
        /// The Clone
        /// </summary>
        /// <returns>The <see cref="object"/></returns>
        public override object Clone()
        {
            // The clone is built through the parameterless Create, so it has an empty child list
            // and the same Id and Name, and it skips the new-area renaming done by the named
            // constructor.
            HierarchyNode hNode = Create();
            hNode.Id = this.Id;
            hNode.Name = this.Name;
            hNode.PageHeight = this.PageHeight;
            hNode.PageWidth = this.PageWidth;
            hNode.ImageHeight = this.ImageHeight;
            hNode.ImageWidth = this.ImageWidth;
            hNode.ImageLeft = this.ImageLeft;
            hNode.ImageTop = this.ImageTop;
            hNode.IsImageAssociated = this.IsImageAssociated;
            hNode.NodePageType = this.NodePageType;
            hNode.AssociationId = this.AssociationId;
            hNode.ShapeId = this.ShapeId;
            hNode.ZoomRectBounds = this.ZoomRectBounds;
            hNode.ZoomValue = this.ZoomValue;
            hNode.IsBackgroundConfigurationMode = this.IsBackgroundConfigurationMode;

            hNode.MeasurementLength = this.MeasurementLength;
            hNode.MeasurementUnits = this.MeasurementUnits;
            hNode.IsValidPageAssociation = this.IsValidPageAssociation;
            hNode.IsValidHotspotAssociation = this.IsValidHotspotAssociation;
            return hNode;
        }

        /// <summary>
        /// The NodeIndex
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        private int NodeIndex()
        {
            // Gives the node's position for WriteProperties. A node without a BelridorParent is
            // logged and written with index -1.
            if (this.BelridorParent != null)
            {
                return this.Parent.GetChildIndex(this);
            }
            else
            {
                Log.LogInformation("'HierarchyNode.cs:' Negative index came for Hierarcy Node for '{NodeName}' Belridor parent is 'NULL' for this node", this.Name);
                return -1;
            }
        }

        /// <summary>
        /// The AddNewChildInternal
        /// </summary>
        /// <param name="childObjectType">The <see cref="Infrastructure.DomainObjectFramework.ObjectType"/> child Object Type<see cref="Infrastructure.DomainObjectFramework.ObjectType"/></param>
        /// <param name="name">The <see cref="name"/> name<see cref="string"/></param>
        /// <returns>The <see cref="DomainObjectBase"/></returns>
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType, string name)
        {
            // Only HierarchyNode children can be created, and HierarchyNodeList.AddNew appends
            // them with this node as their parent. Any other type throws NotSupportedException
            // with a localized message naming both types.
            if (childObjectType == Infrastructure.DomainObjectFramework.ObjectType.HierarchyNode)
            {
                return this.childNodes.AddNew(name);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.ExAddingChildOfTypeToTypeNotSupported, childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        /// <summary>
        /// The AddNewChildInternal
        /// </summary>
        /// <param name="childObjectType">The <see cref="Infrastructure.DomainObjectFramework.ObjectType"/> child Object Type<see cref="Infrastructure.DomainObjectFramework.ObjectType"/></param>
        /// <param name="index">The <see cref="index"/> index<see cref="int"/></param>
        /// <param name="name">The <see cref="name"/> name<see cref="string"/></param>
        /// <returns>The <see cref="DomainObjectBase"/></returns>
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType, int index, string name)
        {
            // Follows the same rule as the overload above, but InsertNew places the node at index.
            if (childObjectType == Infrastructure.DomainObjectFramework.ObjectType.HierarchyNode)
            {
                return this.childNodes.InsertNew(index, name);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.ExAddingChildOfTypeToTypeNotSupported, childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        /// <summary>
        /// The MoveChildInternal
        /// </summary>
        /// <param name="child">The <see cref="DomainObjectBase"/> child<see cref="DomainObjectBase"/></param>
        /// <param name="index">The <see cref="int"/> index<see cref="int"/></param>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            // The child must be a HierarchyNode, or the cast throws. The existing object is placed
            // into the list, and no new node is created.
            this.childNodes.Insert(index, (HierarchyNode)child);
        }

        /// <summary>
        /// The MoveChildInternal
        /// </summary>
        /// <param name="child">The <see cref="DomainObjectBase"/> child<see cref="DomainObjectBase"/></param>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Appends the existing object. GenerateDuplicateProjectHierarchy uses this to attach
            // each clone under its new parent.
            this.childNodes.Add((HierarchyNode)child);
        }

        /// <summary>
        /// The RemoveChild
        /// </summary>
        /// <param name="child">The <see cref="FloorPlanBase"/> child<see cref="FloorPlanBase"/></param>
        internal override void RemoveChild(FloorPlanBase child)
        {
            // Removal is delegated to the child's own Delete rather than done on childNodes.
            child.Delete();
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the HierarchyNodeName
        /// </summary>
        public string HierarchyNodeName
        {
            get
            {
                // Reads through Name, but the setter writes the backing field name directly rather
                // than the Name property.
                return this.Name;
            }

            protected set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets the Parent
        /// </summary>
        public FloorPlanBase Parent
        {
            get
            {
                // Null when there is no parent or when the parent is not a FloorPlanBase.
                return this.BelridorParent as FloorPlanBase;
            }
        }

        /// <summary>
        /// Gets the ChildList
        /// </summary>
        public List<HierarchyNode> ChildList
        {
            get
            {
                // Returns a new list copy, so changes to it do not affect childNodes. It returns
                // null rather than an empty list when there are no children, so callers must test
                // for null.
                if (this.childNodes.Count > 0)
                {
                    return childNodes.ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Log
        /// </summary>
        private static ILogger<HierarchyNode> Log
        {
            get
            {
                return BelridorLogging<HierarchyNode>.Log;
            }
        }

        #endregion Properties

        /// <summary>
        /// The DeleteDescendants
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.childNodes.DeleteAll();
        }

        /// <summary>
        /// The WriteProperties
        /// </summary>
        /// <param name="writer">The <see cref="IWriter"/> writer<see cref="IWriter"/></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Values are written in a fixed key order. Fractional numbers use the invariant
            // culture, so 8.5 is never written as 8,5, and enums are written as their integer
            // values.
            writer.Write("Id", this.Id);
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // The template ID is recomputed from the parent before it is written, so the stored
            // TemplateID follows the current parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("Name", this.Name);
            // Index is the node's current position under its parent, or -1 when it has none.
            writer.Write("Index", this.NodeIndex());
            writer.Write("AssociationId", this.AssociationId.ToString());
            writer.Write("ShapeId", this.ShapeId.ToString());
            writer.Write("PageWidth", this.PageWidth.ToString(I18NManager.InvariantCulture));
            writer.Write("PageHeight", this.PageHeight.ToString(I18NManager.InvariantCulture));
            writer.Write("ImageWidth", this.ImageWidth.ToString());
            writer.Write("ImageHeight", this.ImageHeight.ToString());
            writer.Write("ImageLeft", this.ImageLeft.ToString());
            writer.Write("ImageTop", this.ImageTop.ToString());
            writer.Write("IsImageAssociated", this.IsImageAssociated.ToString());
            writer.Write("IsBackgroundConfigurationMode", this.IsBackgroundConfigurationMode.ToString());
            int orientationPage = (int)this.NodePageType;
            writer.Write("NodePageType", orientationPage.ToString());
            writer.Write(nameof(MeasurementLength), this.MeasurementLength.ToString(I18NManager.InvariantCulture));
            int tempMeasurementUnits = (int)this.MeasurementUnits;
            writer.Write(nameof(MeasurementUnits), tempMeasurementUnits.ToString());
        }

        /// <summary>
        /// The InitializeFromDatabase
        /// </summary>
        /// <param name="reader">The <see cref="FloorPlanDataReader"/> reader<see cref="FloorPlanDataReader"/></param>
        internal override void InitializeFromDatabase(FloorPlanDataReader reader)
        {
            // Events are suppressed before any value is assigned. Backing fields are then written
            // directly rather than through the property setters.
            this.SuppressEvent = true;
            // The Id is read as a 32-bit value.
            this.id = reader.ReadUInt32PropertyValue("Id");

            uint whereUsedId = reader.ReadUInt32PropertyValue("WhereUsed");
            this.SetWhereUsed(whereUsedId);

            this.name = reader.ReadStringPropertyValue("Name");
            this.associationId = reader.ReadUInt32PropertyValue("AssociationId");
            this.shapeId = (int)reader.ReadUInt32PropertyValue("ShapeId");
            this.pageWidth = reader.ReadDoublePropertyValue("PageWidth");
            this.pageHeight = reader.ReadDoublePropertyValue("PageHeight");
            this.imageWidth = reader.ReadInt32PropertyValue("ImageWidth");
            this.imageHeight = reader.ReadInt32PropertyValue("ImageHeight");
            this.imageLeft = reader.ReadInt32PropertyValue("ImageLeft");
            this.imageTop = reader.ReadInt32PropertyValue("ImageTop");
            this.isImageAssociated = reader.ReadBoolPropertyValue("IsImageAssociated");
            this.isBackgroundConfiguration = reader.ReadBoolPropertyValue("IsBackgroundConfigurationMode");
            // Stored integers become enum values through Enum.ToObject, which accepts numbers that
            // match no defined member. A stored 99 therefore loads as PageType 99 rather than
            // failing.
            int temp = (int)reader.ReadUInt16PropertyValue("NodePageType");
            this.nodePageType = (PageType)Enum.ToObject(typeof(PageType), temp);

            // MeasurementLength is read as a double and narrowed to float.
            this.measurementLength = (float)reader.ReadDoublePropertyValue(nameof(MeasurementLength));
            int measurementUnitsTemp = (int)reader.ReadUInt16PropertyValue(nameof(MeasurementUnits));
            this.measurementUnits = (Units)Enum.ToObject(typeof(Units), measurementUnitsTemp);
        }
    }
}
