/*
 * Represents the root of a floor-plan page tree: a project that owns a HierarchyNodeList of
 * top-level pages and a folder under BasePath named after the project. Creating a named project
 * resets the shared id counter and wipes and recreates that folder. Renaming the project moves the
 * folder, and SaveProject writes ProjectHierarchy.xml, plus Association.xml when the association
 * hierarchy is initialized, into it. Public edit methods wrap each change in a command object,
 * while the internal Add, Move and Remove overrides change the node list itself. Loading assigns
 * fields directly from a FloorPlanDataReader, and the filtered GetChildrenByObjectType limits
 * pages to the areas a user may see.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    using Belridor.Gulliver.FloorPlanBuilder.Commands;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Microsoft.Extensions.Logging;

    [BelridorLogging]
    public class FloorPlanProject : FloorPlanBase
    {
        /// <summary>
        /// Hides the base BasePath. A project folder is this directory with the project name
        /// appended directly, with no separator inserted.
        /// </summary>
        public new static string BasePath = GulliverCoreConfiguration.Instance.AppDataDirectory;

        /// <summary>
        /// Layer display settings. Area and fixture layers start opaque, visible and unlocked, and
        /// all six flags are saved by WriteProperties and restored on load.
        /// </summary>
        public bool isOpaqueAreaLayer = true;

        public bool isOpaqueFixtureLayer = true;

        public bool isVisibleAreaLayer = true;

        public bool isVisibleFixtureLayer = true;

        public bool isLockedAreaLayer;

        public bool isLockedFixtureLayer;

        /// <summary>
        /// The four colours are saved as "R,G,B,A" text. On load only R, G and B are parsed back
        /// and alpha is forced to 255. A new project leaves them as default(Color), which is saved
        /// as "0,0,0,0".
        /// </summary>
        public Color areaColor;

        public Color associatedAreaColor;

        public Color fixtureColor;

        public Color associatedFixtureColor;

        private string architectName;

        /// <summary>
        /// Id counter value read from stored data. Fetch uses it to seed FloorPlanIdFetcher only
        /// when importing through the page wizard.
        /// </summary>
        private uint nextId;

        private HierarchyNodeList hierarchyNodes;

        /// <summary>
        /// Fixture list text, saved verbatim under ProjectFixtures and readable through
        /// FixtureListXML. It starts as an empty string.
        /// </summary>
        private string FixtureXML;

        private bool isLibraryLoaded;

        private string savePath;

        /// <summary>
        /// Used by Create(bool) and Clone. Unlike the named constructor, it sets no name and
        /// touches no folder.
        /// </summary>
        private FloorPlanProject()
        {
            this.ObjectType = ObjectType.Project;
            this.hierarchyNodes = new HierarchyNodeList(this, "HierarchyNodes");
            this.FixtureXML = "";
        }

        /// <summary>
        /// Only Create(string) calls this, right after resetting the id counter.
        /// </summary>
        private FloorPlanProject(string projectName)
            : base(ObjectType.None, projectName, null)
        {
            this.architectName = "";
            this.ObjectType = ObjectType.Project;
            this.hierarchyNodes = new HierarchyNodeList(this, "HierarchyNodes");
            this.FixtureXML = "";
        }

        private static ILogger<FloorPlanProject> Log => BelridorLogging<FloorPlanProject>.Log;

        /// <summary>
        /// The count is read once because each removal shrinks the list and shifts the rest down,
        /// so index 0 is always the next node left to remove.
        /// </summary>
        public void RemoveAllNodes()
        {
            int count = this.ChildNodes.Count;
            for (int index = 0; index < count; index++)
            {
                this.ChildNodes.RemoveChild(this.ChildNodes[0]);
            }
        }

        /// <summary>
        /// The count is taken before the loop and each pass adds nodeList[0], so every node is
        /// reached only if adding a node also takes it out of nodeList.
        /// </summary>
        public void AddAllNode(HierarchyNodeList nodeList)
        {
            int count = nodeList.Count;
            for (int index = 0; index < count; index++)
            {
                this.ChildNodes.Add(nodeList[0]);
            }
        }

        /// <summary>
        /// Parses the first three comma-separated integers as red, green and blue, and sets alpha
        /// to 255. For "10,20,30,128" the commas sit at 2, 5 and 8, giving 10, 20 and 30; the
        /// stored alpha of 128 is dropped. A string without a third comma gives IndexOf -1, so
        /// Substring gets a negative length and throws.
        /// </summary>
        public Color ConvertStringToColor(string colorString, Color colorObject)
        {
            int num = colorString.IndexOf(',', 0);
            int num2 = Convert.ToInt32(colorString.Substring(0, num));
            int num3 = colorString.IndexOf(',', num + 1);
            int num4 = Convert.ToInt32(colorString.Substring(num + 1, num3 - num - 1));
            num = colorString.IndexOf(',', num3 + 1);
            int num5 = Convert.ToInt32(colorString.Substring(num3 + 1, num - num3 - 1));
            return Color.FromArgb(255, num2, num4, num5);
        }

        /// <summary>
        /// Starts ids from 0 for the new project. Any existing folder with the same name is deleted
        /// with all its contents and replaced by an empty one.
        /// </summary>
        public static FloorPlanProject Create(string projectName)
        {
            FloorPlanIdFetcher.Initialize(0U);
            FloorPlanProject floorPlanProject = new FloorPlanProject(projectName);
            floorPlanProject.RemoveAndCreateProjectDirectory(projectName);
            return floorPlanProject;
        }

        /// <summary>
        /// Builds an unnamed project without touching the file system. Clone passes false so
        /// duplicating a project keeps the cache intact.
        /// </summary>
        public static FloorPlanProject Create(bool clearCache)
        {
            if (clearCache)
            {
                Cache.GetCache().Clear();
            }
            return new FloorPlanProject();
        }

        /// <summary>
        /// The cache is always cleared before reading, so objects cached from a previous project
        /// are not reused. Only the page-wizard import seeds the id counter from the stored NextId;
        /// otherwise the counter keeps its current value.
        /// </summary>
        public static FloorPlanProject Fetch(FloorPlanDataReader dataReader, bool isImportPageWizard)
        {
            Cache.GetCache().Clear();
            FloorPlanProject floorPlanProject = dataReader.ReadProject();
            if (isImportPageWizard)
            {
                FloorPlanIdFetcher.Initialize(floorPlanProject.nextId);
            }
            return floorPlanProject;
        }

        public void AddChildNode(FloorPlanBase child)
        {
            new AddChildCommand(this, child).Execute();
        }

        /// <summary>
        /// The label comes from the localized NewNode string. The new node is taken as the last
        /// entry of hierarchyNodes, so this relies on the command appending rather than inserting.
        /// </summary>
        public FloorPlanBase AddNewChildNode()
        {
            NewChildCommand newChildCommand = new NewChildCommand(this, stringManager.GetString(I18NStringKey.NewNode, null));
            newChildCommand.Execute();
            return this.hierarchyNodes[this.hierarchyNodes.Count - 1];
        }

        public void AddNewChildNode(string childName)
        {
            NewChildCommand newChildCommand = new NewChildCommand(this, childName);
            newChildCommand.Execute();
        }

        public void DeleteChildNode(FloorPlanBase child)
        {
            new DeleteChildCommand(this, child).Execute();
        }

        public void InsertChildNode(FloorPlanBase child, int index)
        {
            new InsertChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Pre-order depth-first walk. Each matching node is added before its own descendants, and
        /// every child is searched whether or not it matched.
        /// </summary>
        public override void GetChildrenByObjectType(List<FloorPlanBase> saveList, ObjectType objType)
        {
            foreach (FloorPlanBase floorPlanBase in this.ChildNodes)
            {
                if (floorPlanBase.ObjectType == objType)
                {
                    saveList.Add(floorPlanBase);
                }
                floorPlanBase.GetChildrenByObjectType(saveList, objType);
            }
        }

        /// <summary>
        /// When all areas are available, this falls back to the unfiltered walk. Otherwise a page
        /// is kept if it has no area, if its area is a key of the user's dictionary, or if its area
        /// is an ancestor or descendant of any key.
        /// </summary>
        public override void GetChildrenByObjectType(List<FloorPlanBase> saveList, ObjectType objType, bool AreAllAreasAvailable, Dictionary<Area, UserAreaAssociation> userAreaAssociationDictionary)
        {
            if (AreAllAreasAvailable)
            {
                this.GetChildrenByObjectType(saveList, objType);
                return;
            }
            foreach (FloorPlanBase floorPlanBase in this.ChildNodes)
            {
                if (floorPlanBase.ObjectType == objType)
                {
                    // AssociationId 0 marks a page with no area association, so it is kept for
                    // every user.
                    if (floorPlanBase.AssociationId == 0U)
                    {
                        if (!saveList.Contains(floorPlanBase))
                        {
                            saveList.Add(floorPlanBase);
                        }
                    }
                    else
                    {
                        Area floorplanBaseAssociatedArea = Area.Fetch(floorPlanBase.AssociationId);
                        if (userAreaAssociationDictionary.ContainsKey(floorplanBaseAssociatedArea))
                        {
                            if (!saveList.Contains(floorPlanBase))
                            {
                                saveList.Add(floorPlanBase);
                            }
                        }
                        else
                        {
                            // When the exact area is not permitted, a permitted area above or
                            // below it in the area tree still admits the page. The Contains check
                            // stops the page being added once for each matching key.
                            foreach (KeyValuePair<Area, UserAreaAssociation> keyValuePair in userAreaAssociationDictionary)
                            {
                                Area key = keyValuePair.Key;
                                if (floorplanBaseAssociatedArea.IsDescendantOf(key) || key.IsDescendantOf(floorplanBaseAssociatedArea))
                                {
                                    if (!saveList.Contains(floorPlanBase))
                                    {
                                        saveList.Add(floorPlanBase);
                                    }
                                }
                            }
                        }
                    }
                }
                // The recursion runs whether or not this node was admitted, so a permitted page
                // below an excluded one is still found.
                floorPlanBase.GetChildrenByObjectType(saveList, objType, AreAllAreasAvailable, userAreaAssociationDictionary);
            }
        }

        /// <summary>
        /// Clones the project, then lets each top-level node copy itself under the clone. Each node
        /// gets a fresh local reference because the callee takes it by ref and may reassign it. The
        /// caller's parent ends up pointing at the new root.
        /// </summary>
        public override void GenerateDuplicateProjectHierarchy(ref FloorPlanBase parent)
        {
            FloorPlanProject floorPlanProject = (FloorPlanProject)this.Clone();
            foreach (HierarchyNode child in this.ChildNodes)
            {
                FloorPlanBase parent2 = floorPlanProject;
                child.GenerateDuplicateProjectHierarchy(ref parent2);
            }
            parent = floorPlanProject;
        }

        /// <summary>
        /// Checks the project's own id first, then scans the flattened list of all hierarchy nodes.
        /// It returns the first node with that id, or null if none matches. Every call rebuilds the
        /// list, so the cost grows with the tree size.
        /// </summary>
        public static FloorPlanBase GetFloorPlanBaseObjectById(uint iD, FloorPlanProject currentProject)
        {
            if (iD == currentProject.Id)
            {
                return currentProject;
            }
            List<FloorPlanBase> source = new List<FloorPlanBase>();
            currentProject.GetChildrenByObjectType(source, ObjectType.HierarchyNode);
            foreach (FloorPlanBase i in source.Where(i => i.Id == iD))
            {
                return i;
            }
            return null;
        }

        /// <summary>
        /// The project is the root of the tree, so it is never a descendant of anything.
        /// </summary>
        public override bool IsDescendantOf(FloorPlanBase parent)
        {
            return false;
        }

        /// <summary>
        /// Only direct children are found. A deeper node gives -1 and a log entry, and a child that
        /// is not a HierarchyNode makes the cast throw InvalidCastException.
        /// </summary>
        public override int GetChildIndex(FloorPlanBase child)
        {
            if (this.hierarchyNodes.Contains((HierarchyNode)child))
            {
                return this.hierarchyNodes.IndexOf((HierarchyNode)child);
            }
            Log.LogInformation(
                "'FloorPlanProject.cs:' Negative index came for Hierarcy Node for '{NodeName}' This child node is not present in the 'hierarchyNodes' list", ((HierarchyNode)child).Name);
            return -1;
        }

        /// <summary>
        /// Copies only the id, name, page and image geometry, the image flag and the parent
        /// reference. Layer flags, colours, architect, fixture text and child nodes are not copied,
        /// and GenerateDuplicateProjectHierarchy adds the children afterwards. Create(false) keeps
        /// the cache and makes no folder.
        /// </summary>
        public override object Clone()
        {
            FloorPlanProject floorPlanProject = FloorPlanProject.Create(clearCache: false);
            floorPlanProject.Id = this.Id;
            floorPlanProject.Name = this.ProjectName;
            floorPlanProject.PageWidth = this.PageWidth;
            floorPlanProject.PageHeight = this.PageHeight;
            floorPlanProject.ImageWidth = this.ImageWidth;
            floorPlanProject.ImageHeight = this.ImageHeight;
            floorPlanProject.ImageLeft = this.ImageLeft;
            floorPlanProject.ImageTop = this.ImageTop;
            floorPlanProject.IsImageAssociated = this.IsImageAssociated;
            floorPlanProject.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(this.BelridorParent));
            return floorPlanProject;
        }

        /// <summary>
        /// A project can hold only HierarchyNode children. Any other type throws
        /// NotSupportedException with a localized message naming both types.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            if (childObjectType == ObjectType.HierarchyNode)
            {
                return this.hierarchyNodes.AddNew(name);
            }
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.TheObjectTypeOf0AsChildIsNotValidForThe1, childObjectType.ToString(), this.ObjectType.ToString()));
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            if (childObjectType == ObjectType.HierarchyNode)
            {
                return this.hierarchyNodes.InsertNew(index, name);
            }
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.TheObjectTypeOf0AsChildIsNotValidForThe1, childObjectType.ToString(), this.ObjectType.ToString()));
        }

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            this.hierarchyNodes.Add((HierarchyNode)child);
        }

        /// <summary>
        /// An index up to Count inserts at that position, where Count means the end. A larger index
        /// appends instead of throwing.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (index <= this.hierarchyNodes.Count)
            {
                this.hierarchyNodes.Insert(index, (HierarchyNode)child);
                return;
            }
            this.hierarchyNodes.Add((HierarchyNode)child);
        }

        /// <summary>
        /// Nothing is removed from hierarchyNodes here; removal is left to the child's own Delete.
        /// </summary>
        internal override void RemoveChild(FloorPlanBase child)
        {
            child.Delete();
        }

        /// <summary>
        /// Sets one property by name and returns its previous value; an unknown name changes
        /// nothing and returns null. "Name" and "ProjectName" both go through the ProjectName
        /// setter, so both move the project folder. Most values are unboxed directly and throw
        /// InvalidCastException on any other boxed type, for example an int for MeasurementLength.
        /// NodePageType, SavePath and AssociationId go through Convert and accept any convertible
        /// value.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            if (propertyName.Equals("ProjectName"))
            {
                oldValue = this.ProjectName;
                this.ProjectName = (string)propertyValue;
            }
            else if (propertyName.Equals("ProjectArchitect"))
            {
                oldValue = this.ProjectArchitect;
                this.ProjectArchitect = (string)propertyValue;
            }
            else if (propertyName.Equals("FixtureXML"))
            {
                oldValue = this.FixtureXML;
                this.FixtureXML = (string)propertyValue;
            }
            else if (propertyName.Equals("Name"))
            {
                oldValue = this.ProjectName;
                this.ProjectName = (string)propertyValue;
            }
            else if (propertyName.Equals("ZoomRectBounds"))
            {
                oldValue = this.ZoomRectBounds;
                this.ZoomRectBounds = (Rectangle)propertyValue;
            }
            else if (propertyName.Equals("ZoomValue"))
            {
                oldValue = this.ZoomValue;
                this.ZoomValue = (int)propertyValue;
            }
            else if (propertyName.Equals("IsImageAssociated"))
            {
                oldValue = this.IsImageAssociated;
                this.IsImageAssociated = (bool)propertyValue;
            }
            else if (propertyName.Equals("NodePageType"))
            {
                oldValue = this.NodePageType;
                this.NodePageType = (PageType)Convert.ToInt32(propertyValue);
            }
            else if (propertyName.Equals("MeasurementLength"))
            {
                oldValue = this.MeasurementLength;
                this.MeasurementLength = (float)propertyValue;
            }
            else if (propertyName.Equals("MeasurementUnits"))
            {
                oldValue = this.MeasurementUnits;
                this.MeasurementUnits = (Units)propertyValue;
            }
            else if (propertyName.Equals("IsBackgroundConfigurationMode"))
            {
                oldValue = this.IsBackgroundConfigurationMode;
                this.IsBackgroundConfigurationMode = (bool)propertyValue;
            }
            else if (propertyName.Equals("ShapeId"))
            {
                oldValue = this.ShapeId;
                this.ShapeId = (int)propertyValue;
            }
            else if (propertyName.Equals("PageHeight"))
            {
                oldValue = this.PageHeight;
                this.PageHeight = (double)propertyValue;
            }
            else if (propertyName.Equals("PageWidth"))
            {
                oldValue = this.PageWidth;
                this.PageWidth = (double)propertyValue;
            }
            else if (propertyName.Equals("ImageWidth"))
            {
                oldValue = this.ImageWidth;
                this.ImageWidth = (int)propertyValue;
            }
            else if (propertyName.Equals("ImageHeight"))
            {
                oldValue = this.ImageHeight;
                this.ImageHeight = (int)propertyValue;
            }
            else if (propertyName.Equals("ImageLeft"))
            {
                oldValue = this.ImageLeft;
                this.ImageLeft = (int)propertyValue;
            }
            else if (propertyName.Equals("ImageTop"))
            {
                oldValue = this.ImageTop;
                this.ImageTop = (int)propertyValue;
            }
            else if (propertyName.Equals("IsLibraryLoaded"))
            {
                oldValue = this.IsLibraryLoaded;
                this.IsLibraryLoaded = (bool)propertyValue;
            }
            else if (propertyName.Equals("SavePath"))
            {
                oldValue = this.SavePath;
                this.SavePath = Convert.ToString(propertyValue);
            }
            else if (propertyName.Equals("AssociationId"))
            {
                oldValue = this.AssociationId;
                this.AssociationId = Convert.ToUInt32(propertyValue);
            }
            else if (propertyName.Equals("IsValidPageAssociation"))
            {
                oldValue = this.IsValidPageAssociation;
                this.IsValidPageAssociation = (AuditStatus)propertyValue;
            }
            else if (propertyName.Equals("IsValidHotspotAssociation"))
            {
                oldValue = this.IsValidHotspotAssociation;
                this.IsValidHotspotAssociation = (AuditStatus)propertyValue;
            }
            return oldValue;
        }

        /// <summary>
        /// The visitor writes the project, then every hierarchy node, into the XML writer before
        /// the file is saved. Both files go into the folder of the current Name, which must exist.
        /// </summary>
        public void SaveProject()
        {
            XMLWriter writer = new XMLWriter();
            FloorPlanDataVisitor visitor = new FloorPlanDataVisitor(writer, this);
            visitor.Visit();
            string projectDirectory = FloorPlanProject.GetProjectDirectory(this.Name);
            writer.WriteToFile(projectDirectory + "\\ProjectHierarchy.xml");
            if (AssociationHierarchy.IsInitialized())
            {
                AssociationHierarchy.GenerateXML().Save(projectDirectory + "\\Association.xml");
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
        }

        public Color AssociatedAreaColor
        {
            get
            {
                return this.associatedAreaColor;
            }
            set
            {
                this.associatedAreaColor = value;
            }
        }

        public Color AssociatedFixtureColor
        {
            get
            {
                return this.associatedFixtureColor;
            }
            set
            {
                this.associatedFixtureColor = value;
            }
        }

        public bool IsOpaqueFixtureLayer
        {
            get
            {
                return this.isOpaqueFixtureLayer;
            }
            set
            {
                this.isOpaqueFixtureLayer = value;
            }
        }

        public bool IsOpaqueAreaLayer
        {
            get
            {
                return this.isOpaqueAreaLayer;
            }
            set
            {
                this.isOpaqueAreaLayer = value;
            }
        }

        public bool IsVisibleAreaLayer
        {
            get
            {
                return this.isVisibleAreaLayer;
            }
            set
            {
                this.isVisibleAreaLayer = value;
            }
        }

        public bool IsVisibleFixtureLayer
        {
            get
            {
                return this.isVisibleFixtureLayer;
            }
            set
            {
                this.isVisibleFixtureLayer = value;
            }
        }

        public bool IsLockedAreaLayer
        {
            get
            {
                return this.isLockedAreaLayer;
            }
            set
            {
                this.isLockedAreaLayer = value;
            }
        }

        public bool IsLockedFixtureLayer
        {
            get
            {
                return this.isLockedFixtureLayer;
            }
            set
            {
                this.isLockedFixtureLayer = value;
            }
        }

        public Color AreaColor
        {
            get
            {
                return this.areaColor;
            }
            set
            {
                this.areaColor = value;
            }
        }

        public Color FixtureColor
        {
            get
            {
                return this.fixtureColor;
            }
            set
            {
                this.fixtureColor = value;
            }
        }

        /// <summary>
        /// This and the following properties have protected setters. Outside code changes them
        /// through SetPropertyInternal, which also returns the old value.
        /// </summary>
        public bool IsLibraryLoaded
        {
            get
            {
                return this.isLibraryLoaded;
            }
            protected set
            {
                this.isLibraryLoaded = value;
            }
        }

        public string ProjectArchitect
        {
            get
            {
                return this.architectName;
            }
            protected set
            {
                this.architectName = value;
            }
        }

        public string ProjectName
        {
            get
            {
                return this.Name;
            }
            // The rename must run first, while Name still holds the old name used to find the
            // existing folder. If the new name is invalid, GetProjectDirectory throws before the
            // stored name changes.
            protected set
            {
                this.RenameProjectDirectory(this.Name, value.Trim());
                this.name = value.Trim();
            }
        }

        public string FixtureListXML
        {
            get
            {
                return this.FixtureXML;
            }
        }

        public HierarchyNodeList ChildNodes
        {
            get
            {
                return this.hierarchyNodes;
            }
        }

        public string SavePath
        {
            get
            {
                return this.savePath;
            }
            protected set
            {
                this.savePath = value;
            }
        }

        /// <summary>
        /// A null or empty name returns BasePath itself, unchecked. Any other name must be a single
        /// path segment that resolves to a direct child of BasePath; otherwise ArgumentException is
        /// thrown.
        /// </summary>
        private static string GetProjectDirectory(string name)
        {
            string path = FloorPlanProject.BasePath + name;
            if (string.IsNullOrEmpty(name))
            {
                return path;
            }
            string fullPath = System.IO.Path.GetFullPath(path);
            string parent = System.IO.Path.GetDirectoryName(path);
            string expectedParent = System.IO.Path.TrimEndingDirectorySeparator(System.IO.Path.GetFullPath(string.IsNullOrEmpty(parent) ? "." : parent));
            string actualParent = System.IO.Path.GetDirectoryName(fullPath);
            // For example, "sub\x" fails because GetFileName gives "x", which differs from the
            // name. ".." passes that test but resolves to the parent of BasePath, whose file name
            // is empty, so it is also rejected. The parent comparison ignores case.
            if (System.IO.Path.GetFileName(name) != name
                || System.IO.Path.GetFileName(fullPath).Length == 0
                || actualParent == null
                || !string.Equals(System.IO.Path.TrimEndingDirectorySeparator(actualParent), expectedParent, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid project name: " + name, nameof(name));
            }
            return path;
        }

        private void RemoveAndCreateProjectDirectory(string name)
        {
            string projectDirectory = FloorPlanProject.GetProjectDirectory(name);
            // An empty name maps to BasePath itself, so the recursive delete is skipped to keep
            // the whole data directory. CreateDirectory does nothing if the folder already exists.
            if ((name != "") && Directory.Exists(projectDirectory))
            {
                Directory.Delete(projectDirectory, true);
            }
            Directory.CreateDirectory(projectDirectory);
        }

        private void RenameProjectDirectory(string oldName, string newName)
        {
            // Nothing happens unless the old folder exists and the name actually changes. An
            // existing folder under the new name is deleted with its contents before the move. The
            // new path is validated before that delete.
            if ((oldName != null) && (Directory.Exists(FloorPlanProject.GetProjectDirectory(oldName)) && (oldName != newName)))
            {
                string newDirectory = FloorPlanProject.GetProjectDirectory(newName);
                if ((newName != "") && Directory.Exists(newDirectory))
                {
                    Directory.Delete(newDirectory, true);
                }
                Directory.Move(FloorPlanProject.GetProjectDirectory(oldName), newDirectory);
            }
        }

        protected override void DeleteDescendants()
        {
            this.hierarchyNodes.DeleteAll();
        }

        /// <summary>
        /// Writes every saved field under fixed property names. Colours are written as "R,G,B,A",
        /// numbers with decimals use the invariant culture so the separator never depends on the
        /// user's locale, and enums are written as integers.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("Name", this.Name);
            writer.Write("ProjectArchitect", this.architectName);
            writer.Write("ProjectFixtures", this.FixtureXML);
            // Saves the global counter rather than the nextId field, so the file records the last
            // id issued in this session.
            writer.Write("NextId", FloorPlanIdFetcher.getCurrentId());
            writer.Write("AssociationId", this.AssociationId.ToString());
            writer.Write("ShapeId", this.ShapeId.ToString());
            writer.Write("IsImageAssociated", this.IsImageAssociated.ToString());
            writer.Write("IsBackgroundConfigurationMode", this.IsBackgroundConfigurationMode.ToString());
            writer.Write("IsOpaqueAreaLayer", this.IsOpaqueAreaLayer);
            writer.Write("IsOpaqueFixtureLayer", this.IsOpaqueFixtureLayer);
            writer.Write("IsVisibleFixtureLayer", this.IsVisibleFixtureLayer);
            writer.Write("IsVisibleAreaLayer", this.IsVisibleAreaLayer);
            writer.Write("IsLockedAreaLayer", this.IsLockedAreaLayer);
            writer.Write("IsLockedFixtureLayer", this.IsLockedFixtureLayer);
            writer.Write("AreaColor", this.areaColor.R.ToString() + "," + this.areaColor.G.ToString() + "," + this.areaColor.B.ToString() + "," + this.areaColor.A.ToString());
            writer.Write("AssociatedAreaColor", this.associatedAreaColor.R.ToString() + "," + this.associatedAreaColor.G.ToString() + "," + this.associatedAreaColor.B.ToString() + "," + this.associatedAreaColor.A.ToString());
            writer.Write("FixtureColor", this.fixtureColor.R.ToString() + "," + this.fixtureColor.G.ToString() + "," + this.fixtureColor.B.ToString() + "," + this.fixtureColor.A.ToString());
            writer.Write("AssociatedFixtureColor", this.associatedFixtureColor.R.ToString() + "," + this.associatedFixtureColor.G.ToString() + "," + this.associatedFixtureColor.B.ToString() + "," + this.associatedFixtureColor.A.ToString());
            writer.Write("PageWidth", this.PageWidth.ToString(I18NManager.InvariantCulture));
            writer.Write("PageHeight", this.PageHeight.ToString(I18NManager.InvariantCulture));
            writer.Write("ImageWidth", this.ImageWidth.ToString());
            writer.Write("ImageHeight", this.ImageHeight.ToString());
            writer.Write("ImageLeft", this.ImageLeft.ToString());
            writer.Write("ImageTop", this.ImageTop.ToString());
            int page = (int)NodePageType;
            writer.Write("NodePageType", page.ToString());
            writer.Write("MeasurementLength", this.MeasurementLength.ToString(I18NManager.InvariantCulture));
            int measurementLength = (int)this.MeasurementUnits;
            writer.Write("MeasurementUnits", measurementLength.ToString());
            writer.Write("IsLibraryLoaded", this.IsLibraryLoaded.ToString());
            writer.Write("SavePath", this.SavePath);
        }

        /// <summary>
        /// Fields are assigned directly rather than through the property setters. This keeps the
        /// ProjectName setter from renaming folders during a load.
        /// </summary>
        internal override void InitializeFromDatabase(FloorPlanDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = reader.ReadUInt32PropertyValue("Id");
            uint whereUsed = reader.ReadUInt32PropertyValue("WhereUsed");
            this.SetWhereUsed(whereUsed);
            this.name = reader.ReadStringPropertyValue("Name").Trim();
            this.architectName = reader.ReadStringPropertyValue("ProjectArchitect");
            this.associationId = reader.ReadUInt32PropertyValue("AssociationId");
            this.FixtureXML = reader.ReadStringPropertyValue("ProjectFixtures");
            this.nextId = reader.ReadUInt32PropertyValue("NextId");
            this.isImageAssociated = reader.ReadBoolPropertyValue("IsImageAssociated");
            this.isBackgroundConfiguration = reader.ReadBoolPropertyValue("IsBackgroundConfigurationMode");
            this.shapeId = (int)reader.ReadUInt32PropertyValue("ShapeId");
            this.pageWidth = reader.ReadDoublePropertyValue("PageWidth");
            this.pageHeight = reader.ReadDoublePropertyValue("PageHeight");
            this.imageWidth = reader.ReadInt32PropertyValue("ImageWidth");
            this.imageHeight = reader.ReadInt32PropertyValue("ImageHeight");
            this.imageLeft = reader.ReadInt32PropertyValue("ImageLeft");
            this.imageTop = reader.ReadInt32PropertyValue("ImageTop");
            int page = (int)reader.ReadUInt16PropertyValue("NodePageType");
            // Enum.ToObject accepts any integer, so a stored value outside PageType or Units is
            // kept as an undefined enum value rather than rejected.
            this.nodePageType = (PageType)Enum.ToObject(typeof(PageType), page);
            this.measurementLength = (float)reader.ReadDoublePropertyValue("MeasurementLength");
            int length = (int)reader.ReadUInt16PropertyValue("MeasurementUnits");
            this.measurementUnits = (Units)Enum.ToObject(typeof(Units), length);
            this.isLibraryLoaded = reader.ReadBoolPropertyValue("IsLibraryLoaded");
            this.savePath = reader.ReadStringPropertyValue("SavePath");
            this.isOpaqueAreaLayer = reader.ReadBoolPropertyValue("IsOpaqueAreaLayer");
            this.isOpaqueFixtureLayer = reader.ReadBoolPropertyValue("IsOpaqueFixtureLayer");
            this.isVisibleFixtureLayer = reader.ReadBoolPropertyValue("IsVisibleFixtureLayer");
            this.isVisibleAreaLayer = reader.ReadBoolPropertyValue("IsVisibleAreaLayer");
            this.isLockedFixtureLayer = reader.ReadBoolPropertyValue("IsLockedFixtureLayer");
            this.isLockedAreaLayer = reader.ReadBoolPropertyValue("IsLockedAreaLayer");
            // Each colour string must hold at least three commas, as WriteProperties produces; the
            // alpha it wrote is not restored.
            this.fixtureColor = this.ConvertStringToColor(reader.ReadStringPropertyValue("FixtureColor"), this.FixtureColor);
            this.associatedFixtureColor = this.ConvertStringToColor(reader.ReadStringPropertyValue("AssociatedFixtureColor"), this.AssociatedFixtureColor);
            this.areaColor = this.ConvertStringToColor(reader.ReadStringPropertyValue("AreaColor"), this.AreaColor);
            this.associatedAreaColor = this.ConvertStringToColor(reader.ReadStringPropertyValue("AssociatedAreaColor"), this.AssociatedAreaColor);
        }
    }
}
