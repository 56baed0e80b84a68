/*
 * Represents one ordered step of an algorithm property conversion, holding a sequence number, an
 * integer argument and a command string under an AlgorithmPropertyConversion parent. The property
 * setters pass the value by name to SetProperty, and SetPropertyInternal pre-validates it against
 * the registered business rules. It stores the value, raises a change and marks the object dirty
 * only when the value differs. Both constructors are private, so outside code creates stages
 * through Create. WriteProperties serialises the stage, writing only the Id for a deleted one, and
 * DeleteInternal also drops it from the cache.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This class represents ConversionStage
/// </summary>
public class ConversionStage : ProjectDomainObjectBase
{
    #region Private Attributes

    /// <summary>
    /// Within this class these fields change only in SetPropertyInternal, so writing them directly
    /// would skip validation, change notification and dirty marking.
    /// </summary>
    private ushort sequenceNumber;
    private int argument;
    private string command;

    #endregion


    #region Static constructor

    /// <summary>
    /// Initializes static variables also registers all the related business rules.
    /// </summary>
    static ConversionStage()
    {
        // registering business rules for ConversionStage

        // name of the conversion stage should be unique
        _ = UniqueName.Create(typeof(ConversionStage), "Name", I18NStringKey.ConversionStageNameUniquenessFailureMessage);
    }


    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ConversionStage"/> class.
    /// </summary>
    private ConversionStage()//handy for testing by providing a way to set object type before invoking create
    {
        // Sets only the object type; the name and parent stay unset.
        ObjectType = ObjectType.ConversionStage;

    }
    /// <summary>
    /// Constructor with parameters
    /// </summary>
    /// <param name="name">The ConversionStage name</param>
    /// <param name="belridorParent">The data container.</param>
    private ConversionStage(string name, AlgorithmPropertyConversion belridorParent)
        : base(ObjectType.ConversionStage, name, belridorParent)
    {
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// SequenceNumber.
    /// </summary>
    public ushort SequenceNumber
    {
        get { return sequenceNumber; }
        set
        {
            // Assigning the current value does nothing beyond pre-validation, since
            // SetPropertyInternal compares before storing.
            SetProperty("SequenceNumber", value);
        }
    }

    /// <summary>
    /// Argument.
    /// </summary>
    public int Argument
    {
        get { return argument; }
        set
        {
            SetProperty("Argument", value);
        }
    }

    /// <summary>
    /// Command.
    /// </summary>
    public string Command
    {
        get { return command; }
        set
        {
            SetProperty("Command", value);
        }
    }

#endregion



    #region Internal Methods

    /// <summary>
    /// Creates ConversionStage with the specified parameters.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="belridorParent">Belridor parent.</param>
    /// <returns>
    /// New ConversionStage.
    /// </returns>
    internal static ConversionStage Create(string name, AlgorithmPropertyConversion belridorParent)
    {
        // The parent must be an AlgorithmPropertyConversion; name uniqueness is checked by the
        // UniqueName rule registered in the static constructor.
        return new ConversionStage(name, belridorParent);
    }



    #endregion

    #region DomainObjectBase overrides

    /// <summary>
    /// Implementers should initialize all the dependent objects from the database
    /// </summary>
    /// <param name="reader">The SqlDataReader containing the record to initialize from </param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
    }

    /// <summary>
    /// Implementors should give an opportunity for all the dependent objects to delete themselves
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

  

    /// <summary>
    /// See base.
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="propertyValue"></param>
    /// <returns></returns>
	public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // If old and new values differ, then call setter
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
        // Returns the value held before the call, whether or not it changed; unknown property
        // names go to the base.
        object returnValue = null;
        switch (propertyName)
        {
            case "SequenceNumber":
                returnValue = sequenceNumber;
                // The unboxing cast needs a boxed ushort exactly; a boxed int, for example, throws
                // InvalidCastException.
                ushort setterSequenceNumber = ((ushort)propertyValue);
                if (sequenceNumber != setterSequenceNumber)
                {
                    sequenceNumber = setterSequenceNumber;
                    RaisePropertyChangeAndMarkDirty("SequenceNumber");
                }
                break;
            case "Argument":
                returnValue = argument;
                // As above, the value must be a boxed int; any other boxed numeric type throws
                // InvalidCastException.
                int setterArgument = ((int)propertyValue);
                if (argument != setterArgument)
                {
                    argument = setterArgument;
                    RaisePropertyChangeAndMarkDirty("Argument");
                }
                break;
            case "Command":
                returnValue = command;
                // A null Command is accepted, and strings compare by value, so assigning an equal
                // string raises no change.
                string setterCommand = ((string)propertyValue);
                if (command != setterCommand)
                {
                    command = setterCommand;
                    RaisePropertyChangeAndMarkDirty("Command");
                }
                break;
            default:
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return returnValue;

    }

    /// <summary>
    /// See base.
    /// </summary>
    protected override void OnNameChanged()
    {
        base.OnNameChanged();              
    }


    /// <summary>
    /// Deletes ConversionStage and removes it from the cache.
    /// </summary>
    protected override void DeleteInternal()
    {
        // The base delete runs first, and then the stage is removed from the cache.
        base.DeleteInternal();

        Cache.GetCache().Remove(this);
    }
    #endregion

    #region Persistance logic

    /// <summary>
    /// Writes the properties to the given stream.
    /// </summary>
    /// <param name="writer">The binary writer.</param>
    internal override void WriteProperties(IWriter writer)
    {
        // Id is written before the deleted check, so a deleted stage is written as its Id alone.
        writer.Write("Id", Id);

        if (IsDeleted)
        {
            return;
        }

        writer.Write("WhereUsedId", GetWhereUsedId());

        // Template ids are refreshed from the parent before they are written.
        SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", TemplateID);
        writer.Write("TemplateUsedID", TemplateUsedID);
        writer.Write("TemplateReferenceID", TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
        writer.Write("ObjectType", ((ushort)ObjectType));
        writer.Write("ParentID", BelridorParent.Id);
        writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

        writer.Write("SortOrder", SortOrder);
        writer.Write("Name", Name);
        writer.Write("Command", Command);
        // The stored key is Sequence_Number, which differs from the property name used in
        // SetPropertyInternal.
        writer.Write("Sequence_Number", SequenceNumber);
        writer.Write("Argument", Argument);
    }



    #endregion





}
