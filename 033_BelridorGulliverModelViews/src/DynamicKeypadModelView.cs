/*
 * Presents a dynamic keypad: a row of physical buttons beneath a touchscreen, plus whichever
 * touchscreen keypad layout is currently selected. Its central state is a dictionary of engraving
 * data keyed by number. The dictionary is seeded from the physical buttons when the view
 * initializes and rebuilt whenever the selected layout changes, with touchscreen template
 * positions shifted up by three. The remaining members combine the physical buttons and the
 * selected layout when checking for custom programming, clearing preset assignments, resetting
 * engraving and building the where-programmed tree.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.Interfaces;
using static Belridor.Gulliver.ModelViews.ModelViewBase;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// The dynamic keypad model view
/// </summary>
/// <seealso cref="Belridor.Gulliver.ModelViews.ControlStationDeviceModelView" />
public class DynamicKeypadModelView : ControlStationDeviceModelView
{
    /// <summary>
    /// The keypad model view collection
    /// </summary>
    private KeypadButtonModelViewCollection keypadModelViewCollection;
    /// <summary>
    /// The keypad button engravings
    /// </summary>
    private IDictionary<uint, EngravingData> keypadButtonEngravings;
    /// <summary>
    /// The current touchscreen keypad model view
    /// </summary>
    private TouchscreenKeypadUserInterfaceModelView currentTouchscreenKeypadModelView;
    /// <summary>
    /// Defines the hardkeypad
    /// </summary>
    private const int HardButtonsCount = 3;

    /// <summary>
    /// Initializes the myself.
    /// </summary>
    /// <param name="domainObject">The domain object.</param>
    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        // The lines below reach the keypad through the DynamicKeypad cast of DomainObject, so the
        // base initialization runs before them.
        base.InitializeMyself(domainObject);
        this.TouchscreenDeviceUserInterfaceModelView = ModelViewCache.GetModelView<TouchscreenDeviceUserInterfaceModelView>(this.DynamicKeypad.TouchscreenDeviceUserInterface);
        // No touchscreen layout is selected yet, so the dictionary holds only physical-button
        // entries until CurrentTouchscreenKeypadModelView is set.
        this.InitializeKeypadButtonEngravings();
    }

    private void InitializeKeypadButtonEngravings()
    {
        this.keypadButtonEngravings = new Dictionary<uint, EngravingData>();
        foreach (var keypadButton in this.BottomThreeButtons)
        {
            var dynamicKeypadEngravingData = new EngravingData(keypadButton);
            // Entries are keyed by component number. The indexer overwrites, so two buttons with
            // the same number leave one entry instead of throwing.
            this.keypadButtonEngravings[(uint)keypadButton.ComponentNumber] = dynamicKeypadEngravingData;
        }
    }

    /// <summary>
    /// Gets the dynamic keypad.
    /// </summary>
    /// <value>The dynamic keypad.</value>
    private DynamicKeypad DynamicKeypad => (DynamicKeypad)this.DomainObject;

    /// <summary>
    /// Gets or sets the touchscreen device user interface model view.
    /// </summary>
    /// <value>The touchscreen device user interface model view.</value>
    public TouchscreenDeviceUserInterfaceModelView TouchscreenDeviceUserInterfaceModelView { get; private set; }

    /// <summary>
    /// Gets the keypad model view collection.
    /// </summary>
    /// <value>The keypad model view collection.</value>
    public KeypadButtonModelViewCollection BottomThreeButtons
    {
        get
        {
            // Built on first access and then reused; it wraps the keypad's observable button list,
            // so later reads get the same collection instance.
            if (this.keypadModelViewCollection == null)
            {
                this.keypadModelViewCollection = new KeypadButtonModelViewCollection(this.DynamicKeypad.ObservableButtons, this);
            }
            return this.keypadModelViewCollection;
        }
    }

    /// <summary>
    /// Gets or sets the current touchscreen keypad model view.
    /// </summary>
    /// <value>The current touchscreen keypad model view.</value>
    public TouchscreenKeypadUserInterfaceModelView CurrentTouchscreenKeypadModelView
    {
        get
        {
            return this.currentTouchscreenKeypadModelView;
        }
        set
        {
            if (this.currentTouchscreenKeypadModelView != value)
            {
                this.currentTouchscreenKeypadModelView = value;
                // The dictionary is rebuilt before the notification, so a handler for this
                // property already sees engravings for the new layout. Setting the same layout
                // again skips both steps.
                this.ResetEngravingDataForCurrentTouchKeypad();
                this.OnPropertyChanged(nameof(CurrentTouchscreenKeypadModelView));
            }
        }
    }

    /// <summary>
    /// Gets or sets the keypad button engravings.
    /// </summary>
    /// <value>The keypad button engravings.</value>
    public IDictionary<uint, EngravingData> KeypadButtonEngravings
    {
        get => this.keypadButtonEngravings;
        protected set
        {
            if (this.keypadButtonEngravings != value)
            {
                this.keypadButtonEngravings = value;
                this.OnPropertyChanged(nameof(KeypadButtonEngravings));
            }
        }
    }

    /// <summary>
    /// Resets the engraving data for current touch keypad.
    /// </summary>
    public void ResetEngravingDataForCurrentTouchKeypad()
    {
        // With fewer than three physical buttons the method returns early and the current
        // dictionary stays untouched, which keeps the first three indexes used below valid.
        if (this.BottomThreeButtons.Count < HardButtonsCount)
        {
            return;
        }
        var dynamicKeypadKeyCollection = new Dictionary<uint, EngravingData>();
        // Entries are carried over only if at least three exist and only when their keys match the
        // first three buttons' component numbers. Physical-button engravings therefore survive a
        // layout switch, while the previous layout's touchscreen entries are dropped.
        if (keypadButtonEngravings != null && keypadButtonEngravings.Count >= 3)
        {
            var keys = keypadButtonEngravings.Keys.Where(key => key == BottomThreeButtons[0].ComponentNumber || key == BottomThreeButtons[1].ComponentNumber || key == BottomThreeButtons[2].ComponentNumber);
            foreach (var key in keys)
            {
                dynamicKeypadKeyCollection.Add(key, keypadButtonEngravings[key]);
            }
        }
        if (this.currentTouchscreenKeypadModelView != null)
        {
            IDictionary<uint, KeypadButtonModelView> keypadButtonsBelowAdvancedTouchKeypad = new Dictionary<uint, KeypadButtonModelView>();
            if (this.currentTouchscreenKeypadModelView is TouchscreenAudioKeypadUserInterfaceModelView)
            {
                var audioKeypadInterface = this.currentTouchscreenKeypadModelView as TouchscreenAudioKeypadUserInterfaceModelView;

                // Position 0,1, 2,(42 - 3(Buffer),43-3(Buffer)) represents the hard Buttons below a Advanced Touchkeypad
                // Position 3 to  3+ n (n stands for no of Keypad buttons on top of AM) are keypad buttons on Advanced Touch Keypad.
                foreach (var item in audioKeypadInterface.KeypadButtonModelViewCollection)
                {
                    var keypadButtonEngravingData = new DynamicKeypadEngravingData(item);
                    // Each template position is shifted by three, so a button at position 2 is
                    // stored under key 5. Value on the nullable position throws when a button has
                    // no position. The same button is also indexed by its unshifted position for
                    // the LED row update.
                    dynamicKeypadKeyCollection[(uint)(item.PositionInTemplate.Value + HardButtonsCount)] = keypadButtonEngravingData;
                    keypadButtonsBelowAdvancedTouchKeypad[(uint)item.PositionInTemplate.Value] = item;
                }

                foreach (var item in audioKeypadInterface.TouchScreenLabelUserInterfaceModelViewCollection)
                {
                    var touchScreenLabelEngravingData = new DynamicKeypadEngravingData(item);
                    // Labels are written after buttons, so a label sharing a position with a
                    // button replaces that button's entry.
                    dynamicKeypadKeyCollection[(uint)(item.PositionInTemplate + HardButtonsCount)] = touchScreenLabelEngravingData;
                }
                (this.currentTouchscreenKeypadModelView as TouchscreenAudioKeypadUserInterfaceModelView).UpdateAudioRowLEDCollection(keypadButtonsBelowAdvancedTouchKeypad);
            }
            else
            {
                // Layouts other than the audio one contribute only their buttons, as plain
                // engraving data, under the same shifted keys.
                foreach (var item in this.currentTouchscreenKeypadModelView.KeypadButtonModelViewCollection)
                {
                    var keypadButtonEngravingData = new EngravingData(item);
                    dynamicKeypadKeyCollection[(uint)(item.PositionInTemplate.Value + HardButtonsCount)] = keypadButtonEngravingData;
                }
            }
        }
        // A new dictionary is assigned every time, so the reference check in the setter always
        // passes and a change notification is raised even when the contents match.
        this.KeypadButtonEngravings = dynamicKeypadKeyCollection;
    }
    /// <summary>
    /// Gets a value indicating whether this instance is device has custom programming or engraving.
    /// </summary>
    /// <value><c>true</c> if this instance is device has custom programming or engraving; otherwise, <c>false</c>.</value>
    public override bool IsDeviceHasCustomProgrammingOrEngraving
    {
        get
        {
            var isDeviceHasCustomProgrammingOrEngraving = false;
            // True when any button on the device or on the selected layout can be cleared. The
            // label check below runs only when this finds nothing.
            if (this.KeypadButtonModelViewCollection.Any(keypadButton => keypadButton.CanClearExecute()) ||
               (CurrentTouchscreenKeypadModelView != null && CurrentTouchscreenKeypadModelView.KeypadButtonModelViewCollection.Any(keypadButton => keypadButton.CanClearExecute())))
            {
                isDeviceHasCustomProgrammingOrEngraving = true;
            }
            if (!isDeviceHasCustomProgrammingOrEngraving && CurrentTouchscreenKeypadModelView != null)
            {
                var audioKeypadInterface = CurrentTouchscreenKeypadModelView as TouchscreenAudioKeypadUserInterfaceModelView;
                if (audioKeypadInterface != null)
                {
                    // Audio layouts also count a label whose engraving or icon differs from its
                    // default.
                    isDeviceHasCustomProgrammingOrEngraving = audioKeypadInterface.TouchScreenLabelUserInterfaceModelViewCollection.Any(label => audioKeypadInterface.IsDefaultEngravingAndIconChanged(label.DomainObject));
                }
            }
            return isDeviceHasCustomProgrammingOrEngraving;
        }
    }
    /// <summary>
    /// Clears the device preset assignments.
    /// </summary>
    public override void ClearDevicePresetAssignments()
    {
        // The base clears the device's own assignments first. The selected layout's buttons are
        // then cleared too, skipping any without a programming model.
        base.ClearDevicePresetAssignments();
        if (CurrentTouchscreenKeypadModelView != null)
        {
            foreach (var button in CurrentTouchscreenKeypadModelView.KeypadButtonModelViewCollection)
            {
                if (button.ProgrammingModelView != null)
                {
                    button.ProgrammingModelView.ClearPresetAssignments();
                }
            }
        }
    }
    /// <summary>
    /// Gets a value indicating whether this instance is touchscreen keypad engraving changed.
    /// </summary>
    /// <value><c>true</c> if this instance is touchscreen keypad engraving changed; otherwise, <c>false</c>.</value>
    public bool IsTouchscreenKeypadEngravingChanged
    {
        get
        {
            bool isTouchscreenKeypadEngravingChanged = false;
            if (CurrentTouchscreenKeypadModelView != null)
            {
                // Only the selected layout's buttons are checked; physical buttons and audio
                // labels do not affect this result, and it is false when no layout is selected.
                if (CurrentTouchscreenKeypadModelView.KeypadButtonModelViewCollection.Any(keypadButton => keypadButton.IsDefaultEngravingChanged))
                {
                    isTouchscreenKeypadEngravingChanged = true;
                }
            }
            return isTouchscreenKeypadEngravingChanged;
        }
    }

    /// <summary>
    /// Resets the engraving.
    /// </summary>
    public override void ResetEngraving()
    {
        // Resetting is handed entirely to the selected layout; with none selected the call does
        // nothing.
        if (CurrentTouchscreenKeypadModelView != null)
        {
            CurrentTouchscreenKeypadModelView.ResetEngraving();
        }
    }

    /// <summary>
    /// Adds the child to list.
    /// </summary>
    /// <param name="child">The child.</param>
    public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
    {
        // A child is added once, and only that first addition registers this keypad with its
        // parent. The chain of registrations up the tree is therefore not repeated.
        if (!ChildItemsForWhereProgrammed.Contains(child))
        {
            ChildItemsForWhereProgrammed.Add(child);
            if (ParentModelView != null)
            {
                ParentModelView.AddChildToList(this, WhereProgrammedDisplayObjectTypeConversion.GetDisplayObjectFromObjectType(this));
            }
        }
    }
    /// <summary>
    /// Traverse Where programmed trees
    /// </summary>
    /// <param name="treeNode"></param>
    /// <param name="displayObjectType"></param>
    public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
    {
        // A node for this keypad is added and becomes the parent for every child traversal below.
        treeNode = treeNode.AddChildNode();
        treeNode.DisplayText = this.WhereProgrammedDisplayString();
        // Sort the children based on Index as those are not added in the same order as the Buttons are.
        ChildItemsForWhereProgrammed.OfType<KeypadButtonModelView>().OrderBy(i => i.Index).ToList().ForEach(childItem =>
        {
            childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
        });
        // Touchscreen user-interface children follow the buttons, in list order; children of any
        // other type are not traversed.
        ChildItemsForWhereProgrammed.OfType<TouchscreenDeviceUserInterfaceModelView>().ToList().ForEach(childItem =>
        {
            childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
        });
    }
}
