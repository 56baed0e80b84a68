/*
 * Adds a child device or component to a control station, using either an object type plus a
 * ModelInfo or a device template. An optional name, insertion index (-1 meaning none), graphical
 * object, link-assignment override and predictive-evaluation flag can also be supplied. All
 * constructors funnel into the five-argument public one. ExecuteDo picks the ControlStation
 * overload that matches which of name, index, template and graphical object were given, and stores
 * the created child so UndoDo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands;

/// <summary>
/// A command to add a component to the Control Station
/// </summary>
class AddNewControlStationChildCommand : CommandBase
{
    private ProjectDomainObjectBase child;
    private ObjectType childObjectType;
    private string childName;
    /// <summary>
    /// -1 means no index was supplied; ExecuteDo treats any other value as an insertion index.
    /// </summary>
    private int index;
    private ModelInfo modelInfo;
    /// <summary>
    /// Only the four-argument boolean constructor sets this, and it is passed only on the path with
    /// no template, no name and no index.
    /// </summary>
    private readonly bool overrideAutoLinkAssignment;
    /// <summary>
    /// When non-null, ExecuteDo uses the template overloads and ignores OverrideAutoLinkAssignment.
    /// </summary>
    private DeviceTemplateReadOnly template;
    /// <summary>
    /// Only consulted on the template path with neither name nor index.
    /// </summary>
    private GraphicalDomainObjectBase graphicalObject;
    private bool isAppendMode;

    #region constructors

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    /// <param name="childObjectType">The type of the child to add</param>
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo)
        : this(parent, childObjectType, string.Empty, -1, modelInfo)
    {
    }
    /// <summary>
    /// Same as the three-argument form, but also carries the auto-link override that ExecuteDo
    /// forwards.
    /// </summary>
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, bool overrideAutoLinkAssignment, ModelInfo modelInfo)
        : this(parent, childObjectType, string.Empty, -1, modelInfo)
    {
        this.overrideAutoLinkAssignment = overrideAutoLinkAssignment;
    }

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    /// <param name="childObjectType">The type of the child to add</param>
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, ModelInfo modelInfo, bool isPredictiveMode)
        : this(parent, childObjectType, string.Empty, index, modelInfo)
    {
        // Sets the base command's predictive-evaluation flag, which constructors without
        // isPredictiveMode leave as the base sets it.
        IsInPredictiveEvaluationMode = isPredictiveMode;
    }

    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, ModelInfo modelInfo, bool isPredictiveMode)
        : this(parent, childObjectType, string.Empty, -1, modelInfo)
    {
        IsInPredictiveEvaluationMode = isPredictiveMode;
    }


    //Device Template Changes
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, DeviceTemplateReadOnly template)
        : this(parent, childObjectType, string.Empty, -1, template.GetProperty<ModelInfo>(Parameter.ModelInfo))
    {
        this.template = template;
    }

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    /// <param name="childObjectType">The type of the child to add</param>
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, DeviceTemplateReadOnly template, bool isAppendMode)
        : this(parent, childObjectType, string.Empty, -1, template.GetProperty<ModelInfo>(Parameter.ModelInfo))
    {
        this.template = template;
        this.isAppendMode = isAppendMode;
    }

    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        : this(parent, childObjectType, string.Empty, -1, template.GetProperty<ModelInfo>(Parameter.ModelInfo))
    {
        this.template = template;
        this.graphicalObject = graphicalObject;
    }

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    /// <param name="childObjectType">The type of the child to add</param>
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, DeviceTemplateReadOnly template)
        : this(parent, childObjectType, string.Empty, index, template.GetProperty<ModelInfo>(Parameter.ModelInfo))
    {
        this.template = template;
    }

    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, DeviceTemplateReadOnly template)
        : this(parent, childObjectType, childName, -1, template.ModelInfo)
    {
        this.template = template;
    }
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, ModelInfo modelInfo)
        : this(parent, childObjectType, childName, -1, modelInfo)
    {
    }
    internal AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, ModelInfo modelInfo)
        : this(parent, childObjectType, string.Empty, index, modelInfo)
    {
    }

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    /// <param name="childObjectType">The type of the child to add</param>
    /// <param name="childName">The name of the child to add</param>
    public AddNewControlStationChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType,
                                            string childName, int index, ModelInfo modelInfo)
        : base(parent)
    {

        this.childObjectType = childObjectType;
        this.childName = childName;
        this.index = index;
        this.modelInfo = modelInfo;
    }

    #endregion constructors

    #region Properties

    /// <summary>
    /// For template constructors, this is the template's model info captured during chaining.
    /// </summary>
    public ModelInfo ModelInfo
    {
        get
        {
            return modelInfo;
        }
    }

    internal int Index
    {
        get
        {
            return index;
        }
    }

    internal bool OverrideAutoLinkAssignment
    {
        get
        {
            return overrideAutoLinkAssignment;
        }
    }

    #endregion Properties

    /// <summary>
    /// Add new <see cref="IModelComponent"/> to ControlStation.
    /// </summary>
    protected override void ExecuteDo()
    {
        // Without a template, name and index select one of four overloads. For example, an empty
        // name with index 2 calls the indexed overload, and a name with index -1 calls the named
        // one.
        if (template is null)
        {
            if (string.IsNullOrEmpty(childName) && index == -1)
            {
                // Only this overload receives OverrideAutoLinkAssignment.
                this.child = (ProjectDomainObjectBase)((ControlStation)Target).AddNewChildInternal(childObjectType, modelInfo, OverrideAutoLinkAssignment);
            }
            else if (string.IsNullOrEmpty(childName) && index != -1)
            {
                this.child = (ProjectDomainObjectBase)((ControlStation)Target).AddNewChildInternal(childObjectType, index, modelInfo);
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                this.child = (ProjectDomainObjectBase)((ControlStation)Target).AddNewChildInternal(childObjectType, childName, modelInfo);
            }
            else if (!string.IsNullOrEmpty(childName) && index != -1)
            {
                this.child = (ProjectDomainObjectBase)((ControlStation)Target).AddNewChildInternal(childObjectType, index, childName, modelInfo);
            }
        }
        else
        {
            // With a template, three cases are handled: index only, neither name nor index, or
            // name only.
            if (string.IsNullOrEmpty(childName) && index != -1)
            {
                this.child = ((ControlStation)Target).AddNewChildInternal(childObjectType, index, template);
            }
            else if (string.IsNullOrEmpty(childName) && index == -1)
            {
                // A graphical object is passed only when one was given at construction; otherwise
                // the plain template overload is used.
                if (graphicalObject is not null)
                {
                    this.child = ((ControlStation)Target).AddNewChildInternal(childObjectType, template, graphicalObject);
                }
                else
                {
                    this.child = ((ControlStation)Target).AddNewChildInternal(childObjectType, template);
                }
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                this.child = ((ControlStation)Target).AddNewChildInternal(childObjectType, childName, template);
            }
        }
    }


    protected override void UndoDo()
    {
        // Deletes only the child this command created, so ExecuteDo must have run before undo.
        this.child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewControlStationChildCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            // Reports every construction input except the graphical object, link override and
            // predictive flag.
            return [Target, childObjectType, childName, index, modelInfo, template, isAppendMode];
        }
    }
}
