/*
 * Supplies the default mapping from button action groups to the programming model types a button
 * may use. There are single-entry groups for preset, toggle and on/off, and four-entry Raise and
 * Lower groups. ShadeToggle is the only group paired with ShadeButton instead of Unknown. The
 * mapping is built on first request and the same dictionary is returned afterwards. The
 * programming type list offers just the three single-action kinds.
 */
namespace Belridor.Gulliver.ModelViews {
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Belridor.Gulliver.DomainObjects;

  /// <summary>
  /// This class is the default implementation of a ButtonActionGroup class.
  /// </summary>
  public class DefaultButtonActionGroupsStrategy : ButtonActionGroupsStrategyBase {
    /// <summary>
    /// Built lazily in GetProgrammingModelTypeCollection and then shared by every caller of this
    /// instance.
    /// </summary>
    Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> buttonActionToProgrammingModelTypes;
    /// <summary>
    /// Gets the button actions groups to programming model types.
    /// </summary>
    public override Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetProgrammingModelTypeCollection() {
      // Built only once per instance; later calls return the same dictionary and collections,
      // including any changes callers made to them.
      if (this.buttonActionToProgrammingModelTypes == null)
      {
        // The only entry for the AdvancedToggle group, added to the dictionary below.
        ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>> advanceToggleCollection
           = new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>()
           {
           new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.ToggleProgrammingModel,
                                                                       LightingControlType.Unknown)
           };

        buttonActionToProgrammingModelTypes = new Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>>();
        buttonActionToProgrammingModelTypes.Add(ButtonActionGroups.SingleAction, new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>
        {
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.Preset,
                                                                      LightingControlType.Unknown) });


        buttonActionToProgrammingModelTypes.Add(ButtonActionGroups.AdvancedToggle, advanceToggleCollection);

        buttonActionToProgrammingModelTypes.Add(ButtonActionGroups.DualAction, new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>{ new KeyValuePair<ProgrammingModelType, LightingControlType>(
                                                                      ProgrammingModelType.OnOff,
                                                                      LightingControlType.Unknown)});

        // The order here is the order of the Raise choices. PressAndHold is the entry the base
        // class removes for holo keypad buttons.
        buttonActionToProgrammingModelTypes.Add(ButtonActionGroups.Raise, new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>
        {
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.RaiseOn, LightingControlType.Unknown), 
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.PressAndHold, LightingControlType.Unknown),
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.RaisePresetHigh, LightingControlType.Unknown),
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.RaisePresetLow, LightingControlType.Unknown)      
        });

        // Mirrors Raise. ReleaseAndHold is the entry the base class removes for holo keypad
        // buttons.
        buttonActionToProgrammingModelTypes.Add(ButtonActionGroups.Lower, new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>
        {
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.LowerOn, LightingControlType.Unknown), 
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.ReleaseAndHold, LightingControlType.Unknown),
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.LowerPresetHigh, LightingControlType.Unknown),
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.LowerPresetLow, LightingControlType.Unknown)     
        });

        // Uses Preset like SingleAction, but paired with ShadeButton instead of Unknown, so the two
        // pairs are not equal.
        buttonActionToProgrammingModelTypes.Add(ButtonActionGroups.ShadeToggle, new ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>
        {
          new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.Preset, LightingControlType.ShadeButton)
        });
      }
    
    return buttonActionToProgrammingModelTypes;
  }
    public override System.Collections.ICollection FillButtonProgrammingTypeCollection()
        {
      // A new list on each call holding the programming types of the SingleAction, AdvancedToggle
      // and DualAction groups, in that order.
      return new List<ProgrammingModelType>() {ProgrammingModelType.Preset, ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.OnOff };
    }
  }
}
