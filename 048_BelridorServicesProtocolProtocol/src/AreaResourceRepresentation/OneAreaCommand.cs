/*
 * Wraps a single AreaCommand as a message body, stored in the base property store under the
 * Command key. The command is serialized only when it is present and reports data. Clone
 * deep-copies it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType]
  [DataContract]
  public class OneAreaCommand : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public OneAreaCommand()
    {
    }

    public OneAreaCommand(PropertyValueDictionary values)
      : base(values)
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor, which creates nothing, and then stores the given
    /// command, which may be null.
    /// </summary>
    public OneAreaCommand(AreaCommand command)
      : this()
    {
      AreaCommand = command;
    }

    #endregion

    #region Properties

    [XmlElement]
    public AreaCommand AreaCommand
    {
      get { return GetValue<AreaCommand>(PropertyType.Command); }
      set { UpdateValue(PropertyType.Command, value); }
    }

    /// <summary>
    /// A command that is present but has no data is treated as absent, so XML output and
    /// data-contract output both skip it.
    /// </summary>
    [XmlIgnore]
    public bool AreaCommandSpecified => AreaCommand != null && AreaCommand.HasData;

    /// <summary>
    /// Data-contract output names this member Command, while XML uses the element name AreaCommand
    /// from the property above.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "Command", EmitDefaultValue = false)]
    public AreaCommand AreaCommandForJsonSerializer
    {
      get {
        return AreaCommandSpecified ? AreaCommand : null;
      }
      set { AreaCommand = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreaCommandSpecified;

    /// <summary>
    /// A null command stays null in the clone. Otherwise the command's own Clone supplies the copy.
    /// </summary>
    public override object Clone()
    {
      return new OneAreaCommand(AreaCommand == null ? null : (AreaCommand)AreaCommand.Clone());
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.Command
               };
    }

    #endregion
  }
}
