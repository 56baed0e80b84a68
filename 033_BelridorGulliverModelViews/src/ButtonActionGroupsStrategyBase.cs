/*
 * Defines the shared behaviour of the button action strategies, which map each button action group
 * to the programming model and lighting control type pairs a designer may pick. Subclasses must
 * supply the base mapping. The physical-button overload takes that mapping and, for holo keypad
 * buttons, removes the hold actions from the Raise and Lower groups. The other virtual members
 * return neutral results for subclasses to override: a compatibility check on the homeowner flag,
 * an empty contact-closure map, a default key/value pair, Undefined LED logic and an empty
 * programming type list.
 */
namespace Belridor.Gulliver.ModelViews {
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Belridor.Gulliver.DomainObjects;
  using Belridor.Gulliver.InfoObjects.ModelInfo;
  using Belridor.Gulliver.InfoObjects.ReferenceInfo;

  /// <summary>
  /// This class is the base implementation of a ButtonActionGroup strategy.
  /// </summary>
  public abstract class ButtonActionGroupsStrategyBase : IButtonActionGroupsStrategy {
    /// <summary>
    /// Gets the button actions groups to programming model types.
    /// </summary>
    public abstract Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetProgrammingModelTypeCollection();

    /// <summary>
    /// Gets the programming model type collection.
    /// </summary>
    /// <param name="physicalButtonType">The physical button type.</param>
    public virtual Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetProgrammingModelTypeCollection(PhysicalButtonType physicalButtonType) {
      // Works on the subclass's dictionary and its collections directly, not on copies. If a
      // subclass returns a cached dictionary, the removals below stay in it for later calls.
      var buttonActionToProgModelTypes = this.GetProgrammingModelTypeCollection();
      
      if (physicalButtonType == PhysicalButtonType.HoloKeypadButton) {
        // The indexer throws KeyNotFoundException if the subclass mapping has no Raise or no Lower
        // entry.
        Collection<KeyValuePair<ProgrammingModelType, LightingControlType>> raiseButtonActions
      = buttonActionToProgModelTypes[ButtonActionGroups.Raise];
        ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>> lowerButtonActions
          = buttonActionToProgModelTypes[ButtonActionGroups.Lower];

        // KeyValuePair equality compares both key and value, so only a PressAndHold entry paired
        // with LightingControlType.Unknown is removed.
        var pressAndHold = new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.PressAndHold, LightingControlType.Unknown);
        var releaseAndHold = new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.ReleaseAndHold, LightingControlType.Unknown);

        // Remove returns false and leaves the collection unchanged when the pair is absent, so
        // calling this repeatedly does no harm.
        raiseButtonActions.Remove(pressAndHold);
        lowerButtonActions.Remove(releaseAndHold);
      }
      
      return buttonActionToProgModelTypes;
    }

    /// <summary>
    /// Determines whether the button action group is compatible.
    /// </summary>
    /// <param name="firstKeypadButton">The first keypad button.</param>
    /// <param name="secondKeypadButton">The second keypad button.</param>
    public virtual bool IsButtonActionGroupCompatible(KeypadButtonModelView firstKeypadButton, KeypadButtonModelView secondKeypadButton) {
      // Buttons count as compatible unless exactly one of them is a homeowner keypad button. Two
      // homeowner buttons give true, while one homeowner and one non-homeowner button give false.
      var result = true;

      if (firstKeypadButton.IsHomeownerKeypadButton != secondKeypadButton.IsHomeownerKeypadButton) {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Gets the contact closure programming model type collection.
    /// </summary>
    public virtual Dictionary<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> GetContactClosureProgrammingModelTypeCollection() {
      // A new empty dictionary on each call, so strategies without contact-closure actions offer
      // none.
      return new Dictionary<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>>();
    }

    /// <summary>
    /// Sets the button action.
    /// </summary>
    /// <param name="programmingModelView">The programming model view.</param>
    /// <param name="selectedButtonActionKeyValuePair">The selected button action key value pair.</param>
    public virtual KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> SetButtonAction(ProgrammingModelView programmingModelView, KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedButtonActionKeyValuePair) {
      // Returns a default pair whose Value is null, so callers of the base behaviour must expect a
      // null collection.
      return new KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>>();
    }

    /// <summary>
    /// Updates the led logic.
    /// </summary>
    /// <param name="selectedButtonActionKeyValuePair">The selected button action key value pair.</param>
    /// <param name="currentLedLogicType">Current type of the led logic.</param>
    public virtual LedLogicType UpdateLedLogic(KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedButtonActionKeyValuePair, LedLogicType currentLedLogicType) {
      return LedLogicType.Undefined;
    }

    /// <summary>
    /// Fills the button programming type collection.
    /// </summary>
    public virtual System.Collections.ICollection FillButtonProgrammingTypeCollection() {
      // A new empty list each call; no programming types are offered unless a subclass overrides
      // this.
      return new List<ProgrammingModelType>() ;
    }
  }
}
