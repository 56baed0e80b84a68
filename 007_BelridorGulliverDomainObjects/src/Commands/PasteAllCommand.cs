/*
 * Pastes groups of copied graphical objects onto a sheet in a single command and defines the
 * parameter types saying what goes where. PasteAllCommand raises a shared clipboard flag for the
 * whole paste and clears the clipboard cache and the graphical exception list. It then hands all
 * parameter groups to the target sheet and keeps the objects it returns. Each
 * PasteActionCommandParameter pairs objects, each with its target shape data, with a target area;
 * the area variant can also carry existing graphics to move into that area.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class PasteAllCommand : CommandBase
    {
        /// <summary>
        /// Left unset by the parent-only constructor and passed to the sheet as is.
        /// </summary>
        private readonly IList<PasteActionCommandParameter> pasteParameters;

        public IList<PasteActionCommandParameter> PasteParameters
        {
            get { return pasteParameters; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public bool IsZoneAutoAssigned
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until ExecuteDo runs; then holds what the sheet reports as pasted.
        /// </summary>
        public IList<ProjectDomainObjectBase> PastedObjects
        {
            get;
            private set;
        }

        public PasteAllCommand(ProjectDomainObjectBase parent)
            : base(parent)
        {
            
        }

        public PasteAllCommand(ProjectDomainObjectBase parent, IList<PasteActionCommandParameter> pasteParameters, bool isZoneAutoAssigned)
            : base(parent)
        {
            this.pasteParameters = pasteParameters;
            this.IsZoneAutoAssigned = isZoneAutoAssigned;
        }

        protected override void ExecuteDo()
        {
            try
            {
                //Set IsPasteInProgress to true so that ProjectDomainObjectBase.RaiseCrossFloorReferenceNoteEventsForMe
                //won't raise sheet updated events during this copy paste process
                ClipboardContext.Instance.IsPasteInProgress = true;
                // Cache and exceptions are cleared before every paste so entries from an earlier
                // paste are not reused.
                ClipboardContext.Instance.Cache.Clear();
                ClipboardContext.Instance.GraphicalObjectExceptions.Clear();
                // Target must be a GraphicalSheet; a failing cast still reaches the finally block.
                PastedObjects = ((GraphicalSheet)Target).PasteAllObjectsInternal(pasteParameters);
            }
            finally
            {
                // Reset in finally so a failed paste does not leave sheet update events
                // suppressed.
                ClipboardContext.Instance.IsPasteInProgress = false;
            }
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "PasteAllCommand";
        }
    }

    /// <summary>
    /// A class that contains various parameters for pasting a list of objects to a target area
    /// </summary>
    public class PasteActionCommandParameter
    {
        /// <summary>
        /// The list of objects to be pasted
        /// </summary>
        public List<PasteGraphicalObjectParameter> ObjectsToPaste { get; set; }

        /// <summary>
        /// The target Area
        /// </summary>
        public ProjectDomainObjectBase TargetArea { get; set; }

        public PasteActionCommandParameter(PasteGraphicalObjectParameter objectToPaste,
                                    ProjectDomainObjectBase targetArea)
        {
            // Wraps one object into a new list so both constructors give the same shape.
            ObjectsToPaste = new List<PasteGraphicalObjectParameter>();
            ObjectsToPaste.Add(objectToPaste);
            TargetArea = targetArea;
        }

        public PasteActionCommandParameter(List<PasteGraphicalObjectParameter> objectsToPaste,
                                    ProjectDomainObjectBase targetArea)
        {
            // The caller's list is stored as is, not copied, so later changes to it show here.
            ObjectsToPaste = objectsToPaste;
            TargetArea = targetArea;
        }
    }

    /// <summary>
    /// A class that contains various parameters for pasting a list of objects to a target area
    /// </summary>
    public class PasteAreaActionCommandParameter : PasteActionCommandParameter
    {
        /// <summary>
        /// The list of objects that can be accommodated in target area
        /// </summary>
        public List<GraphicalObjectBase> ObjectsToMoveInArea { get; private set; }

        public PasteAreaActionCommandParameter(PasteGraphicalObjectParameter objectToPaste,
                                    ProjectDomainObjectBase targetArea, List<GraphicalObjectBase> objectsToMove)
            : base(objectToPaste, targetArea)
        {
            // The objects are copied into a new list; the list-based constructor leaves this
            // property null.
            ObjectsToMoveInArea = new List<GraphicalObjectBase>();
            ObjectsToMoveInArea.AddRange(objectsToMove);
        }

        public PasteAreaActionCommandParameter(List<PasteGraphicalObjectParameter> objectsToPaste,
                                    ProjectDomainObjectBase targetArea)
            : base(objectsToPaste, targetArea) { }
    }

    /// <summary>
    /// A class that contains various parameters for pasting an object
    /// </summary>
    public class PasteGraphicalObjectParameter
    {
        /// <summary>
        /// Graphical object to be pasted
        /// </summary>
        public GraphicalObjectBase GraphicalObjectToPaste { get; private set; }

        /// <summary>
        /// The shape data telling the new co-ordinates of the pasted object
        /// </summary>
        public IShapeData TargetShapeData { get; private set; }

        public PasteGraphicalObjectParameter(GraphicalObjectBase objectToPaste, IShapeData shapeData)
        {
            // The shape data carries the new coordinates for this object; both values are fixed at
            // construction.
            GraphicalObjectToPaste = objectToPaste;
            TargetShapeData = shapeData;
        }
    }
}
