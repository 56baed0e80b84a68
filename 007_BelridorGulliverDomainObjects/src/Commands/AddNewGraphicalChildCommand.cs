/*
 * Adds one graphical child, a note or annotation, beneath a graphical parent and deletes it again
 * on undo. Every constructor funnels into the seven-argument one. Anything not supplied gets a
 * default: an empty name, a null annotation template, index -1 and, on the template constructors,
 * the AnnotationNote type. ExecuteDo chooses one of six AddNewGraphicalObjectInternal overloads.
 * The choice rests on three facts: whether a template is present, whether a name is set and
 * whether an index is set. It keeps the returned child so that UndoDo can delete it, which means
 * UndoDo relies on ExecuteDo having run first.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalChildCommand : CommandBase
    {
        /// <summary>
        /// Holds the object returned by the parent's add call. It stays null until ExecuteDo runs
        /// and is the object UndoDo deletes.
        /// </summary>
        private DomainObjectBase child;

        /// <summary>
        /// An empty name selects the parent's unnamed overloads.
        /// </summary>
        private string childName;

        private IShapeData shapeData;

        private ObjectType childObjectType;
        private AnnotationTemplate annotationTemplate;
        /// <summary>
        /// The value -1 means no position. Any other value selects the index-taking overloads,
        /// which exist only on the template path.
        /// </summary>
        private int index;
        private GraphicalNoteType graphicalNoteType;

        /// <summary>
        /// Passes no template and index -1, so ExecuteDo takes the non-template path and hands
        /// graphicalNoteType to the parent.
        /// </summary>
        public AddNewGraphicalChildCommand(
            GraphicalDomainObjectBase parent,
            ObjectType objectType,
            IShapeData shapeData,
            GraphicalNoteType graphicalNoteType)
            : this(parent, objectType, string.Empty, shapeData, null, -1, graphicalNoteType)
        {
        }

        public AddNewGraphicalChildCommand(
            GraphicalDomainObjectBase parent,
            ObjectType objectType,
            string name,
            IShapeData shapeData,
            GraphicalNoteType graphicalNoteType)
            : this(parent, objectType, name, shapeData, null, -1, graphicalNoteType)
        {
        }

        /// <summary>
        /// Chains through the named template constructor and then the index constructor, ending
        /// with index -1 and note type AnnotationNote.
        /// </summary>
        public AddNewGraphicalChildCommand(
            GraphicalDomainObjectBase parent,
            ObjectType objectType,
            IShapeData shapeData,
            AnnotationTemplate annotationTemplate)
            : this(parent, objectType, string.Empty, shapeData, annotationTemplate)
        {
        }

        public AddNewGraphicalChildCommand(
            GraphicalDomainObjectBase parent,
            ObjectType objectType,
            string name,
            IShapeData shapeData,
            AnnotationTemplate annotationTemplate)
            : this(parent, objectType, name, shapeData, annotationTemplate, -1)
        {
        }

        public AddNewGraphicalChildCommand(
            GraphicalDomainObjectBase parent,
            ObjectType objectType,
            IShapeData shapeData,
            AnnotationTemplate annotationTemplate,
            int index)
            : this(parent, objectType, string.Empty, shapeData, annotationTemplate, index)
        {
        }

        /// <summary>
        /// The template constructors end here. The note type is fixed at AnnotationNote, and the
        /// template path never reads it.
        /// </summary>
        public AddNewGraphicalChildCommand(
            ProjectDomainObjectBase parent,
            ObjectType objectType,
            string name,
            IShapeData shapeData,
            AnnotationTemplate annotationTemplate,
            int index)
            : this(parent, objectType, name, shapeData, annotationTemplate, index, GraphicalNoteType.AnnotationNote)
        {
        }

        public AddNewGraphicalChildCommand(
            ProjectDomainObjectBase parent,
            ObjectType objectType,
            string name,
            IShapeData shapeData,
            AnnotationTemplate annotationTemplate,
            int index,
            GraphicalNoteType graphicalNoteType)
            : base(parent)
        {
            childObjectType = objectType;
            childName = name;
            this.shapeData = shapeData;
            this.annotationTemplate = annotationTemplate;
            this.index = index;
            this.graphicalNoteType = graphicalNoteType;
        }

        protected override void ExecuteDo()
        {
            // A template requires the Target to be a GraphicalSheet, and the cast throws
            // InvalidCastException for any other parent.
            if (annotationTemplate != null)
            {
                GraphicalSheet target = (GraphicalSheet)Target;
                // Example: name "" with index 3 takes the second branch and inserts at position 3,
                // while name "Note A" with index -1 takes the third. The four conditions cover
                // every case, so child is always assigned on this path.
                if (string.IsNullOrEmpty(childName) && index == -1)
                {
                    child = target.AddNewGraphicalObjectInternal(childObjectType, shapeData, annotationTemplate);
                }
                else if (string.IsNullOrEmpty(childName) && index != -1)
                {
                    child = target.AddNewGraphicalObjectInternal(childObjectType, index, shapeData, annotationTemplate);
                }
                else if (!string.IsNullOrEmpty(childName) && index == -1)
                {
                    child = target.AddNewGraphicalObjectInternal(childObjectType, childName, shapeData, annotationTemplate);
                }
                else if (!string.IsNullOrEmpty(childName) && index != -1)
                {
                    child = target.AddNewGraphicalObjectInternal(childObjectType, index, childName, shapeData, annotationTemplate);
                }
            }
            else
            {
                // Without a template the index is ignored, and the note type chosen at
                // construction decides what kind of note is made.
                GraphicalDomainObjectBase target = (GraphicalDomainObjectBase)Target;
                if (string.IsNullOrEmpty(childName))
                {
                    child = target.AddNewGraphicalObjectInternal(childObjectType, shapeData, graphicalNoteType);
                }
                else
                {
                    child = target.AddNewGraphicalObjectInternal(childObjectType, childName, shapeData, graphicalNoteType);
                }
            }
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalChildCommand";
        }

        /// <summary>
        /// Only the Target is reported, not the created child.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target };
    }
}
