/*
 * Command that has a touchscreen function group add a user-interface usage of a physically present
 * keypad. It keeps no reference to what was added. UndoDo throws a localized exception rather than
 * reversing the change, so this command cannot be undone.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.Commands;

/// <summary>
/// A command that encapsulates the function
/// to add the user interface usage of a keypad (that is physically present)
/// to TouchscreenFunctionGroups in the project
/// </summary>
public class AddNewCompatibleTouchscreenKeypadUserInterface : CommandBase
{
    #region Properties

    /// <summary>
    /// Keypad that is physically present in the project and
    /// is usable is the new TouchscreenFunctionGroup
    /// </summary>
    private ControlStationDevice sourcePhysicalKeypad;
    public ControlStationDevice SourcePhysicalKeypad { get { return sourcePhysicalKeypad; } }

    #endregion
    #region Members

    /// <summary>
    /// Localized string reader used only to build the exception message thrown by UndoDo; it is
    /// fetched once per command instance when the command is constructed.
    /// </summary>
    private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    #endregion
    #region Constructor

    public AddNewCompatibleTouchscreenKeypadUserInterface(ProjectDomainObjectBase parent,ControlStationDevice sourcePhysicalKeypad)
        : base(parent)
    {
        this.sourcePhysicalKeypad = sourcePhysicalKeypad;
    }

    #endregion
    #region CommandBase Members

    /// <summary>
    /// Target must be a TouchscreenFunctionGroup, and the result of the add is not kept.
    /// </summary>
    protected override void ExecuteDo()
    {
        ((TouchscreenFunctionGroup)Target).AddNewCompatibleTouchscreenKeypadUserInterfaceInternal(sourcePhysicalKeypad);
    }

    protected override void UndoDo()
    {
        throw new Exception(stringManager.GetExceptionString(I18NStringKey.InvalidEvalMethodType, new object[] { "AddNewCompatibleTouchscreenKeypadUserInterface", "UndoDo" }));
    }

    protected override string GetName()
    {
        return "AddNewCompatibleTouchscreenKeypadUserInterface";
    }

    public override object[] CommandParameters
    {
        get
        {
            // Reports the target group and the keypad, which is enough to describe which keypad
            // was added where.
            return new object[] { Target,SourcePhysicalKeypad };
        }
    }

    #endregion CommandBase Members
}
