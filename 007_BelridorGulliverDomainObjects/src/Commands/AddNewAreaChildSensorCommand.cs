/*
 * Adds a sensor to an Area and removes it again on undo. The constructors chain into one of two
 * end constructors: one sets a child object type, and the other leaves childObjectType at its
 * default. In both, -1 and an empty string mean no index and no name. ExecuteDo picks an Area
 * overload from the template, name and index, using ObjectType.Sensor directly when neither a name
 * nor an index is given. It keeps the result as SensorBase so UndoDo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAreaChildSensorCommand : CommandBase
    {
        #region Fields
        /// <summary>
        /// Holds the sensor from ExecuteDo for UndoDo; it is null before the command has run.
        /// </summary>
        private SensorBase child;
        private ObjectType childObjectType;
        private String childName;
        private int index;
        private ModelInfo modelInfo;
        private DeviceTemplateReadOnly template;
        private GraphicalDomainObjectBase graphicalObject;
        #endregion

        #region Properties

        internal String ChildName
        {
            get { return childName; }
        }

        internal ObjectType ChildObjectType
        {
            get { return childObjectType; }
        }

        internal ModelInfo ModelInfo
        {
            get { return modelInfo; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo)
            :
            this(parent, childObjectType, String.Empty, -1, modelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, ModelInfo modelInfo)
            :
            this(parent, String.Empty, -1, modelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, DeviceTemplateReadOnly template)
            :
            this(parent, String.Empty, -1, template.ModelInfo)
        {
            // Template constructors take their model info from the template and leave name empty
            // and index at -1, so ExecuteDo adds an ObjectType.Sensor.
            this.template = template;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
            :
            this(parent, String.Empty, -1, template.ModelInfo)
        {
            this.template = template;
            // The graphical object is passed on only in the template path with no name and no
            // index, which this constructor always produces.
            this.graphicalObject = graphicalObject;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, String childName, DeviceTemplateReadOnly template)
            :
            this(parent, childObjectType, childName, -1, template.ModelInfo)
        {
            this.template = template;
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, String childName, ModelInfo modelInfo)
            :
            this(parent, childObjectType, childName, -1, modelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, ModelInfo modelInfo)
            :
            this(parent, childObjectType, String.Empty, index, modelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        internal AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, int index, ModelInfo modelInfo)
            :
            this(parent, ObjectType.Sensor, String.Empty, index, modelInfo)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        public AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, int index, ModelInfo modelInfo)
            :
            base(parent)
        {
            // End constructor for the paths that carry an explicit child object type. The template
            // and graphical object are set afterwards by the calling constructor.
            this.childObjectType = childObjectType;
            this.childName = childName;
            this.index = index;
            this.modelInfo = modelInfo;
        }
        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaChildSensorCommand
        /// </summary>
        public AddNewAreaChildSensorCommand(ProjectDomainObjectBase parent, string childName, int index, ModelInfo modelInfo)
            :
            base(parent)
        {
            // This path leaves childObjectType unset. ExecuteDo supplies ObjectType.Sensor only
            // where no name and no index are given.
            this.childName = childName;
            this.index = index;
            this.modelInfo = modelInfo;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            if (this.template == null)
            {
                // With no name and no index, the type is fixed to ObjectType.Sensor whatever
                // childObjectType holds; the other branches use childObjectType. For example, name
                // "Hall" with index -1 calls the (type, name, modelInfo) overload.
                if (String.IsNullOrEmpty(childName) && index == -1)
                    this.child = (SensorBase)((Area)Target).AddNewChildInternal(ObjectType.Sensor, modelInfo);
                else if (String.IsNullOrEmpty(childName) && index != -1)
                    this.child = (SensorBase)((Area)Target).AddNewChildInternal(childObjectType, index, modelInfo);
                else if (!String.IsNullOrEmpty(childName) && index == -1)
                    this.child = (SensorBase)((Area)Target).AddNewChildInternal(childObjectType, childName, modelInfo);
                else if (!String.IsNullOrEmpty(childName) && index != -1)
                    this.child = (Sensor)((Area)Target).AddNewChildInternal(childObjectType, index, childName, modelInfo);
            }
            else
            {
                // The template path looks only at index -1. With no name it adds an
                // ObjectType.Sensor, together with the graphical object when one was given. With a
                // name it uses childObjectType.
                if (String.IsNullOrEmpty(childName) && index == -1)
                {
                    if (graphicalObject != null)
                        this.child = (SensorBase)((Area)Target).AddNewChildInternal(ObjectType.Sensor, template, graphicalObject);
                    else
                        this.child = (SensorBase)((Area)Target).AddNewChildInternal(ObjectType.Sensor, template);
                }
                else if (!String.IsNullOrEmpty(childName) && index == -1)
                    this.child = (SensorBase)((Area)Target).AddNewChildInternal(childObjectType, childName, template);
            }
        }

        protected override void UndoDo()
        {
            // Deletes the sensor that ExecuteDo kept.
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewAreaChildSensorCommand";
        }
        public override object[] CommandParameters
        {
            get
            {
                // The order is target, type, name, index, model info, template. graphicalObject is
                // not reported.
                return new object[] { Target, childObjectType, childName, index, modelInfo , template };
            }
        }
        #endregion //Methods
    }
}
