/*
 * Adds a new floor-plan sheet to a project, ties it to an area and gives it a background image.
 * ExecuteDo first runs AddGraphicalFloorPlan, which names the sheet, finds or creates the area,
 * creates the sheet and assigns it. It then runs AddGraphicalFloorPlanImage, which relies on the
 * sheet that step stored in child. How the area is found depends on two things: whether the
 * configured product supports advanced canvas features, and whether the project had any sheets
 * beforehand. UndoDo deletes only the sheet.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalSheetCommand : CommandBase
    {
        /// <summary>
        /// Trimmed at construction and replaced by the next free sheet name when empty.
        /// </summary>
        private string childName;
        private GraphicalSheet child;
        private ProjectDomainObjectBase associatedDomainObject;
        IImageData imageData;
        private String floorPlanImagePath;
        /// <summary>
        /// Null when no page was given. With a path, a null page selects the path-only image
        /// overload.
        /// </summary>
        private Int32? floorPlanImagePageNumber;
        /// <summary>
        /// Set to 96 by the constructors without image arguments and to 0 by the IImageData one.
        /// </summary>
        private double floorPlanImagePixelPerInch;
        private Area floorArea;

        internal ProjectDomainObjectBase AssociatedDomainObject
        {
            get { return associatedDomainObject; }
        }
        internal string ChildName
        {
            get { return childName; }
        }

        public AddNewGraphicalSheetCommand(ProjectDomainObjectBase parent, string name, IImageData imageData, ProjectDomainObjectBase associatedDomainObject)
            : this(parent, name, imageData, associatedDomainObject, null, null, 0)
        {
        }

        public AddNewGraphicalSheetCommand(ProjectDomainObjectBase parent, string name, string floorPlanImagePath, Int32? floorPlanImagePageNumber, double floorPlanImagePixelPerInch)
            : this(parent, name, null, null, floorPlanImagePath, floorPlanImagePageNumber, floorPlanImagePixelPerInch)
        {
        }

        public AddNewGraphicalSheetCommand(ProjectDomainObjectBase parent, string name, ProjectDomainObjectBase associatedDomainObject, string floorPlanImagePath, Int32? floorPlanImagePageNumber, double floorPlanImagePixelPerInch)
            : this(parent, name, null, associatedDomainObject, floorPlanImagePath, floorPlanImagePageNumber, floorPlanImagePixelPerInch)
        {
        }

        public AddNewGraphicalSheetCommand(ProjectDomainObjectBase parent, string name, ProjectDomainObjectBase associatedDomainObject)
            : this(parent, name, null, associatedDomainObject, null, null, 96)
        {
        }

        public AddNewGraphicalSheetCommand(ProjectDomainObjectBase parent)
            : this(parent, string.Empty, null, null, null, null, 96)
        {
        }

        /// <summary>
        /// Trim needs a non-null name. Every public constructor passes one, using string.Empty when
        /// none is given.
        /// </summary>
        private AddNewGraphicalSheetCommand(ProjectDomainObjectBase parent, string name, IImageData imageData, ProjectDomainObjectBase associatedDomainObject, String floorPlanImagePath, Int32? floorPlanImagePageNumber, double floorPlanImagePixelPerInch)
            : base(parent)
        {
            this.childName = name.Trim();
            this.imageData = imageData;
            this.associatedDomainObject = associatedDomainObject;
            this.floorPlanImagePath = floorPlanImagePath;
            this.floorPlanImagePageNumber = floorPlanImagePageNumber;
            this.floorPlanImagePixelPerInch = floorPlanImagePixelPerInch;
        }

        private void AddGraphicalFloorPlan()
        {
            Project projectTarget = (Project)Target;

            // Captured before the sheet is added, so it reflects the project as it was before this
            // command.
            bool projectHasNoGraphicalSheets = !projectTarget.ObservableGraphicalFloorPlans.Any();

            if (string.IsNullOrEmpty(childName))
            {
                // Example: with no name given, GetNextAvailableNameInList supplies the next free
                // GraphicalSheet name, counting from 1.
                childName = projectTarget.GetNextAvailableNameInList(ObjectType.GraphicalSheet, 1);
            }

            // Contextual counts are initialised only when the first sheet is added, and only in
            // products without advanced canvas features.
            if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures()
                && projectHasNoGraphicalSheets)
            {
                projectTarget.InitializeContextualCounts();
            }
            if (associatedDomainObject == null)
            {
                // floorArea is the starting parent. With advanced canvas features and no
                // floorArea, a new floor is added beneath the root area.
                Area targetParent = floorArea;

                if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
                {
                    if (targetParent == null)
                    {
                        targetParent = projectTarget.GetRootAreaParent().RootArea.AddNewFloorInternal();
                    }
                    this.associatedDomainObject = targetParent.AddNewArea();

                }
                else
                {
                    // Without advanced features the new area always sits directly under the
                    // project's root area.
                    targetParent = projectTarget.GetRootArea();
                    this.associatedDomainObject = targetParent.AddNewArea();
                    // On the first sheet, every other area under the root is moved into the new
                    // one. ToList takes a snapshot so that MoveArea can change ObservableAreas
                    // during the loop.
                    if (projectHasNoGraphicalSheets)
                    {
                        //We have moved all areas except the one we just created into new area to complete the move-up operation
                        foreach (Area area in targetParent.ObservableAreas.Where(area => !area.Equals(this.associatedDomainObject)).ToList())
                        {
                            ((Area)this.associatedDomainObject).MoveArea(area);
                        }
                    }
                }

                // The new area's name comes from the parent's GetNextAvailableNameInList, seeded
                // with the sheet name.
                this.associatedDomainObject.Name = targetParent.GetNextAvailableNameInList(ObjectType.Area, childName);
            }
            else
            {
                // If the existing object already has a default graphical object, that object is
                // unassigned and then deleted, so the new sheet takes its place. The object is
                // then renamed to the sheet name.
                if (this.associatedDomainObject.DefaultAssignedGraphicalObject != null)
                {
                    GraphicalDomainObjectBase oldGraphicalObjectToReplace = this.associatedDomainObject.DefaultAssignedGraphicalObject;
                    this.associatedDomainObject.UnassignGraphicalObject(this.associatedDomainObject.DefaultAssignedGraphicalObject);
                    oldGraphicalObjectToReplace.Delete();
                }
                this.associatedDomainObject.Name = childName;
            }

            // The sheet is created only after the area is settled, so it can be assigned straight
            // away.
            child = projectTarget.AddNewGraphicalSheetInternal();

            this.associatedDomainObject.AssignGraphicalObject(child);
            // The cast requires the associated object to be an Area, and the sheet copies that
            // area's activation state.
            child.ObjectActivationState = ((Area)this.associatedDomainObject).ObjectActivationState;
        }

        private void AddGraphicalFloorPlanImage()
        {
            // This method adds an image only when no IImageData was supplied.
            if (imageData == null)
            {                
                // Example: a path with page number 2 calls the path-and-page overload with 2. No
                // path and no page gives an image built from the pixel density alone.
                if (floorPlanImagePath == null && floorPlanImagePageNumber == null)
                {
                    child.AddNewFloorPlanImageInternal(floorPlanImagePixelPerInch);
                }
                else
                {
                    if (floorPlanImagePageNumber == null)
                    {
                        child.AddNewFloorPlanImageInternal(floorPlanImagePath, floorPlanImagePixelPerInch);
                    }
                    else
                    {
                        child.AddNewFloorPlanImageInternal(floorPlanImagePath, floorPlanImagePageNumber.Value, floorPlanImagePixelPerInch);
                    }
                }
            }
        }

        protected override void ExecuteDo()
        {
            AddGraphicalFloorPlan();

            AddGraphicalFloorPlanImage();
        }

        protected override void UndoDo()
        {
            // Only the sheet is deleted here. This method does not touch the areas created, moved
            // or renamed in ExecuteDo.
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalFloorPlanCommand";
        }

        public override object[] CommandParameters => new object[] { Target };
    }
}
