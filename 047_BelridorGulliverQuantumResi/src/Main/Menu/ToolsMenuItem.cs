/*
 * Declares the Tools menu as a type-safe enum of static MenuItem values. There is a root Tools
 * item, and children that name it as parent. Children that act take their command from the
 * ToolsMenuHandler singleton. Localized captions come from the I18NName attributes, and
 * GetDeclaredValues filters the declared items for the current product.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main.Menu;

public class ToolsMenuItem : MenuItem
{
    #region Lifecycle

    private ToolsMenuItem()
    {
    }

    private ToolsMenuItem(MenuItem parent)
        : base(parent)
    {
    }

    private ToolsMenuItem(MenuItem parent, ICommand command)
        : base(parent, command)
    {
    }

    #endregion

    #region Public Member Variables - Data

    /// <summary>
    /// Declared first because static fields initialize in textual order, so Tools exists before the
    /// children pass it as their parent.
    /// </summary>
    [I18NName(I18NStrings.M_01_Item1)]
    public static readonly MenuItem Tools = new ToolsMenuItem();

    [I18NName(I18NStrings.ToolsMenuItem_ProcessorsOSUpgrade)]
    public static readonly MenuItem ProcessorFirmwareUpdate = new ToolsMenuItem(Tools,
        Singleton<ToolsMenuHandler>.Instance.UpdateProcessorFirmwareCommand);

    [I18NName(I18NStrings.ToolsMenuItem_QSGOSUpgrade)]
    public static readonly MenuItem UpgradeQSG_WPM = new ToolsMenuItem(Tools,
        Singleton<ToolsMenuHandler>.Instance.QSGOSUpgradeCommand);

    [I18NName(I18NStrings.ToolsMenuItem_SetShadeLimits)]
    public static readonly MenuItem SetShadeLimits = new ToolsMenuItem(Tools,
        Singleton<ToolsMenuHandler>.Instance.SetShadeLimitsCommand);

    [I18NName(I18NStrings.ToolsMenuItem_SetRemoteIHASpeedAlignment)]
    public static readonly MenuItem SetShadesSpeedAlignment = new ToolsMenuItem(Tools,
        Singleton<ToolsMenuHandler>.Instance.SetShadeSpeedAlignmentCommand);

    [I18NName(I18NStrings.ToolsMenuItem_RunTerminalWindow)]
    public static readonly MenuItem RunTerminalWindow = new ToolsMenuItem(Tools,
        Singleton<ToolsMenuHandler>.Instance.RunTerminalCommand);

    /// <summary>
    /// Created without a command.
    /// </summary>
    [I18NName(I18NStrings.ToolsMenuItem_RemoteConnection)]
    public static readonly MenuItem RemoteConnection = new ToolsMenuItem(Tools);

    [I18NName(I18NStrings.ToolsMenuItem_ShowEditCommandSets)]
    [ValidProductTypes(ProductTypes = [ProductType.QP, ProductType.QSPWP])]
    public static readonly MenuItem ShowEditCommandSets = new ToolsMenuItem(Tools);

    /// <summary>
    /// The only item without an I18NName attribute.
    /// </summary>
    public static readonly MenuItem FeatureFlagOverrides = new ToolsMenuItem(Tools);

    #endregion

    #region Protected Methods - Implementation
    protected override ICollection<MenuItem> GetDeclaredValues()
    {
        // Returns only the items valid for the product in use, so ShowEditCommandSets is dropped
        // for other product types.
        return TypeSafeEnum.GetValuesForCurrentProduct<ToolsMenuItem, MenuItem>();
    }

    #endregion
}
