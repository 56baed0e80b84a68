/*
 * Adds a child of a given object type and model to an Enclosure at a given position, as an
 * undoable command. When the name or index is not given, the constructors fill in null and -1.
 * ExecuteDo picks one of four Enclosure overloads from which of those are present, then keeps the
 * created child so UndoDo can delete it. The ModelInfo and ChildObjectType properties expose the
 * request, and CommandParameters reports every argument.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewEnclosureChildCommand : CommandBase
    {

        /// <summary>
        /// Holds the object created by the last ExecuteDo. Only ExecuteDo sets it, so UndoDo relies
        /// on a run having happened first.
        /// </summary>
        private ProjectDomainObjectBase child;
        private ObjectType childObjectType;
        private string childName;
        private int index;
        private ModelInfo modelInfo;
        /// <summary>
        /// Passed unchanged to every Enclosure overload, alongside the optional name and index.
        /// </summary>
        private uint position;
        internal ModelInfo ModelInfo
        {
            get
            {
                return modelInfo;
            }
        }
        internal ObjectType ChildObjectType
        {
            get
            {
                return childObjectType;
            }
        }
        internal AddNewEnclosureChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo, uint position)
            : this(parent, childObjectType, (string)null, -1, modelInfo, position)
        {
        }
        /// <summary>
        /// Same as the four-argument form, but also sets IsInPredictiveEvaluationMode on the base
        /// after the chained constructor has finished.
        /// </summary>
        internal AddNewEnclosureChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo, uint position, bool isInPredictiveMode)
            : this(parent, childObjectType, (string)null, -1, modelInfo, position)
        {
            IsInPredictiveEvaluationMode = isInPredictiveMode;
        }

        internal AddNewEnclosureChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType,
                   string childName, ModelInfo modelInfo, uint position) : this(parent, childObjectType, childName, -1, modelInfo, position)
        {
        }

        internal AddNewEnclosureChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType,
                  int index, ModelInfo modelInfo, uint position) : this(parent, childObjectType, (string)null, index, modelInfo, position)
        {
        }
        public AddNewEnclosureChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType,
                   string childName, int index, ModelInfo modelInfo, uint position) : base(parent)
        {
            this.childObjectType = childObjectType;
            this.childName = childName;
            this.index = index;
            this.modelInfo = modelInfo;
            this.position = position;
        }

        protected override void ExecuteDo()
        {
            // Example: the name "Cover" with index -1 takes the third branch. Null and empty names
            // are treated the same way.
            if (string.IsNullOrEmpty(childName) && index == -1)
            {
                child = (ProjectDomainObjectBase)((Enclosure)Target).AddNewChildInternal(childObjectType, modelInfo, this.position);
                return;
            }
            else if (string.IsNullOrEmpty(childName) && index != -1)
            {
                child = (ProjectDomainObjectBase)((Enclosure)Target).AddNewChildInternal(childObjectType, index, modelInfo, this.position);
                return;
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                child = (ProjectDomainObjectBase)((Enclosure)Target).AddNewChildInternal(childObjectType, childName, modelInfo, this.position);
                return;
            }
            else if (!string.IsNullOrEmpty(childName) && index != -1)
            {
                child = (ProjectDomainObjectBase)((Enclosure)Target).AddNewChildInternal(childObjectType, index, childName, modelInfo, this.position);
                return;
            }
        }

        protected override void UndoDo()
        {
            // Deletes exactly the object that the last ExecuteDo created.
            child.Delete();
        }
        protected override string GetName()
        {
            return "AddNewEnclosureChildCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Null for the name and -1 for the index appear here whenever those were not
                // given.
                return new object[]
                {
                   Target,childObjectType, childName, index, modelInfo, position
                };
            }
        }

    }

}
