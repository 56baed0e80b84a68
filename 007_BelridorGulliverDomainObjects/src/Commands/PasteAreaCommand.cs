/*
 * Pastes areas onto a graphical sheet through the sheet's PasteAreaInternal, then moves a set of
 * graphical objects along with the first pasted object. ExecuteDo opens a paste session on the
 * shared ClipboardContext singleton by setting the in-progress flag and clearing its cache and
 * exception list. The finally block always resets the flag, even when pasting or moving throws.
 * Undo does nothing.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command object to paste selected areas in a domain object.
    /// </summary>
    public class PasteAreaCommand : CommandBase
    {
        /// <summary>
        /// Holds the parameter passed to the command.
        /// </summary>
        private PasteAreaActionCommandParameter pasteParameter;

        /// <summary>
        /// Gets the parameter passed to the command.
        /// </summary>
        public PasteAreaActionCommandParameter PasteParameter
        {
            get { return pasteParameter; }
        }

        /// <summary>
        /// Gets or sets the pasted objects.
        /// </summary>
        /// <value>The pasted objects.</value>
        public IList<ProjectDomainObjectBase> PastedObjects { get; private set; }

        /// <summary>
        /// Objects moved together with the pasted area. Only the parameter-taking constructor fills
        /// it, with an empty list when the parameter holds none, and ExecuteDo reads its Count, so the
        /// command must be built with that constructor.
        /// </summary>
        public IList<GraphicalObjectBase> ObjectsToMoveInArea { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasteAreaCommand"/> class.
        /// </summary>
        /// <param name="parent"></param>
        public PasteAreaCommand(ProjectDomainObjectBase parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasteAreaCommand"/> class.
        /// </summary>
        /// <param name="parent">The area.</param>
        /// <param name="pasteParameters">The Type of Devices to be pasted.</param>
        public PasteAreaCommand(ProjectDomainObjectBase parent, PasteAreaActionCommandParameter pasteParameters)
            : base(parent)
        {
            this.pasteParameter = pasteParameters;
            ObjectsToMoveInArea = pasteParameters.ObjectsToMoveInArea ?? new List<GraphicalObjectBase>();
        }


        protected override void ExecuteDo()
        {
            try
            {
                ClipboardContext.Instance.IsPasteInProgress = true;
                // The cache maps source objects to their pasted copies, as
                // PasteCommand.DevicesToAssign reads it, so entries from an earlier paste must not
                // survive.
                ClipboardContext.Instance.Cache.Clear();
                ClipboardContext.Instance.GraphicalObjectExceptions.Clear(); //do not leave old results in here
                PastedObjects = ((GraphicalSheet)Target).PasteAreaInternal(pasteParameter);
                // The first pasted object anchors the move, and its BelridorParent, cast to
                // GraphicalSheet, is the sheet that performs it.
                var mainParent = PastedObjects.FirstOrDefault();
                // When the list is empty, only the paste runs.
                if (ObjectsToMoveInArea.Count > 0)
                {
                    var moveShapeParameter = new MoveGraphicalShapesCommandParameter();
                    moveShapeParameter.AddGraphicalObjectsToMove(new GraphicalDomainObjectParameter(mainParent),
                                                               ObjectsToMoveInArea.Select(graphicalItem=> new GraphicalDomainObjectParameter(graphicalItem)).ToList());
                    ((GraphicalSheet)mainParent.BelridorParent).MoveGraphicalShapes(moveShapeParameter);
                }
            }
            finally
            {
                ClipboardContext.Instance.IsPasteInProgress = false;
            }
        }

        /// <summary>
        /// Empty, so undoing leaves the pasted areas in place.
        /// </summary>
        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return Command.CommandName.PasteAllAreasCommands.ToString();
        }
    }
}
