/*
 * Adapts the shared preset assignment grid to security mode presets by changing which level and
 * locked-level choices are offered and how a chosen level is written back. When the selected
 * preset is owned directly by a SecurityModeSequenceModelView, a restore entry is added to the
 * zone level list, and picking it is stored as the locked-level value rather than as the normal
 * level. Picking any other level first runs UpdateEnterAndExitPresetAssignment, which for switch
 * and dimmer zones resets the level options of the assignment and of its counterpart in the first
 * step's preset. Clearing all assignments asks for confirmation, naming either the step or a
 * general security label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;
using Enums = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.QuantumResi.Programming
{
   public class SecurityModePresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
   {
      #region Property

      public override bool? IsAllOptionsDisplayed
      {
         get
         {
            // Presets owned directly by the sequence rather than by a step report null instead of
            // the base value; the setter always passes through to the base.
            if (SelectedPresetModelView.ParentModelView is SecurityModeSequenceModelView)
               return null;
            return base.IsAllOptionsDisplayed;
         }
         set
         {
            base.IsAllOptionsDisplayed = value;
         }
      }

      public override List<ParameterValueDisplayObject> LockedLevelParameterValueCollection
      {
         get
         {
            // Starts from the base list and removes entries from it, so the result depends on what
            // the base returns on each read.
            List<ParameterValueDisplayObject> lockedLevelParameterValueCollection = 
                                                            base.LockedLevelParameterValueCollection;

            //Removing off because off for an object in the preset is represented as
            //level 15, command restore, lockingoption restore
            lockedLevelParameterValueCollection.Remove
                                                   (lockedLevelParameterValueCollection.FirstOrDefault
                                                      (p => p.DisplayValue == 15));
           
            // The UnaffecteEnableExit choice is also withheld for sequence-owned presets whose
            // assignment control type passes IsControlTypeCanBeAssignable.
            if (SelectedPresetModelView.ParentModelView as SecurityModeSequenceModelView != null
                  && SelectedPresetAssignmentModelView.AssignmentControlType.IsControlTypeCanBeAssignable())
            {
               lockedLevelParameterValueCollection.Remove
                                                      (lockedLevelParameterValueCollection.FirstOrDefault
                                                         (p => p.DisplayValue == (int) Enums.GoToLevelOption.UnaffecteEnableExit));
            }
            return lockedLevelParameterValueCollection;
         }
      }

      public override List<ParameterValueDisplayObject> LevelParameterValueCollection
      {
         get
         {
            List<ParameterValueDisplayObject> levelParameterValueCollection = base.LevelParameterValueCollection;
            var zoneModelView = SelectedPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
            // Applies to zone assignments except zones with LoadType Scene3Pico or
            // Scene5PicoRejected; an assignment of type Zone whose object is not a ZoneModelView
            // also qualifies. For example, a dimmer zone in a sequence-owned preset sees the base
            // levels plus restore, minus the unaffected choice, while a Scene3Pico zone sees the
            // base list unchanged.
            if (SelectedPresetAssignmentModelView.AssignableObjectType == AssignObjectType.Zone &&
                (zoneModelView == null || (zoneModelView.LoadType != LoadType.Scene3Pico &&
                                          zoneModelView.LoadType != LoadType.Scene5PicoRejected)))
            {
               if (SelectedPresetModelView.ParentModelView as SecurityModeSequenceModelView != null)
               {
                  // The same restoreCommandObject instance is added on each read, which is what
                  // the SelectedLevelValue setter compares against.
                  levelParameterValueCollection.Add(restoreCommandObject);
               }
               // Find returns null when no entry passes IsUnaffectedValue, and Remove then removes
               // nothing.
               levelParameterValueCollection.Remove(levelParameterValueCollection.Find(p => ProgrammingHelper.IsUnaffectedValue(p.DisplayValue.ToString())));
            }

            return levelParameterValueCollection;
         }
      }

      public override ParameterValueDisplayObject SelectedLevelValue
      {
         get
         {
            ParameterValueDisplayObject selectedLevelValue = null;
            // Only the UnaffecteWhenEntering bits of LevelOptions are tested, so an assignment
            // whose options also carry other bits still resolves to the restore entry added by
            // LevelParameterValueCollection.
            if (SelectedPresetAssignmentModelView != null && SelectedPresetModelView.ParentModelView as SecurityModeSequenceModelView != null && (SelectedPresetAssignmentModelView.LevelOptions &
                         (int)Enums.GoToLevelOption.UnaffecteWhenEntering) == (int)Enums.GoToLevelOption.UnaffecteWhenEntering)
            {
               selectedLevelValue = LevelParameterValueCollection.First
                  (p => p.DisplayValue == (int)Enums.GoToLevelOption.UnaffecteWhenEntering);
            }
            else if (SelectedPresetAssignmentModelView != null)
            {
               // Otherwise the entry must match both the assignment's command type and its level;
               // First requires such an entry to be present in the offered list.
               selectedLevelValue = LevelParameterValueCollection.First(val => 
                     val.DisplayObjectCommand == SelectedPresetAssignmentModelView.AssignmentCommandType &&
                     val.DisplayValue == SelectedPresetAssignmentModelView.Level);
            }
            return selectedLevelValue;
         }
         set
         {
            if (value.Equals(restoreCommandObject))
            {
               // The restore choice is stored as the locked-level value instead of going to the
               // base level, and both SelectedLevelValue and CurrentLevelValue are re-announced so
               // the grid reads them again.
               SelectedLockedLevelValue = value;
               RaisePropertyChangedEvent("SelectedLevelValue");
               RaisePropertyChangedEvent("CurrentLevelValue");

            }
            else
            {
              // Runs before the base setter, so UpdateEnterAndExitPresetAssignment inspects the
              // level that was selected before this change.
              UpdateEnterAndExitPresetAssignment();
              base.SelectedLevelValue = value;
            }
         }
      }

      public override ParameterValueDisplayObject SelectedLockedLevelValue
      {
         get
         {
            // Maps the base locked value onto an entry of the filtered
            // LockedLevelParameterValueCollection; the result is null when neither the exact value
            // nor its reduced form is offered.
            var lockedLevel = base.SelectedLockedLevelValue;
            if (lockedLevel != null)
            {
               int lockingOption = lockedLevel.DisplayValue;
               // A value that is no longer offered, such as the removed 15 entry, is reduced to
               // its UnaffecteWhenExiting bits masked with 62 and looked up again.
               if (!LockedLevelParameterValueCollection.Exists(p => p.DisplayValue == lockedLevel.DisplayValue))
               {
                  lockingOption = (lockedLevel.DisplayValue &
                     (int)Enums.GoToLevelOption.UnaffecteWhenExiting) & 62;
               }
               lockedLevel = LockedLevelParameterValueCollection.FirstOrDefault(p => p.DisplayValue == lockingOption);
            }
            return lockedLevel;
         }
         set
         {
            base.SelectedLockedLevelValue = value;
         }
      }

     public override string CurrentLevelValue
      {
         get
         {
            return base.CurrentLevelValue;
         }
         set
         {
            // Text equal to the display string of UnaffecteWhenEntering, ignoring surrounding
            // spaces, counts as choosing restore and is written to the base locked value directly,
            // bypassing the overridden setter; any other text goes through the enter/exit update
            // and then to the base.
            if (value.Trim().Equals(BelridorEnum.GetValueString(Enums.GoToLevelOption.UnaffecteWhenEntering)))
            {
               base.SelectedLockedLevelValue = restoreCommandObject;
            }
            else
            {
               UpdateEnterAndExitPresetAssignment();
               base.CurrentLevelValue = value;
            }
         }
      }

      #endregion

      #region Private members

       /// <summary>
       /// Single restore entry shared by the level list and both setters: its display text is the
       /// value string of UnaffecteWhenEntering, its DisplayValue is that enum value, and its
       /// command is AssignmentCommandType.Restore.
       /// </summary>
       private ParameterValueDisplayObject restoreCommandObject = new 
          ParameterValueDisplayObject(BelridorEnum.GetValueString(Enums.GoToLevelOption.UnaffecteWhenEntering),
                     (int)Enums.GoToLevelOption.UnaffecteWhenEntering,AssignmentCommandType.Restore);

      /// <summary>
      /// Checks if the current view is active
      /// </summary>
      /// <param name="selectedProgramAction">The selected program action in Tab</param>
      /// <returns>returns true if the Current view is Security Mode definition</returns>
      protected override bool IsCurrentViewActive(ProgramAction selectedProgramAction)
      {
         // Every program action other than DefineSecurityMode reports this view as inactive.
         return selectedProgramAction == ProgramAction.DefineSecurityMode;
      }

      /// <summary>
      /// Used for resetting the level values for Belridor 1/4 san and GRX since they are restored when the 
      /// Security mode activates out of 15 %
      /// </summary>
      private void UpdateLevelOptionsForEnterAndExitPresetWithoutRestoreSettings(PresetAssignmentModelView exitPresetAssignmentMV,
                           Enums.GoToLevelOption levelOptionForExitTab, Enums.GoToLevelOption levelOptionForEnterTab)
      {
         // The exit assignment is updated first, then its counterpart is looked up; because that
         // lookup uses First, the object must also be assigned in the first step's preset.
         exitPresetAssignmentMV.LevelOptions = (int)levelOptionForExitTab;
         PresetAssignmentModelView enterPresetAssignment = GetEnterTabPresetAssignment(exitPresetAssignmentMV);
         enterPresetAssignment.LevelOptions = (int)levelOptionForEnterTab;
      }

      /// <summary>
      /// For security mode, from the selected object, assigned in the Exit tab, 
      /// gets the corresponding PresetAssignmentModelView of the object's assignment
      /// in the selected preset's Enter tab
      /// </summary>
      /// <returns>PresetAssignmentModelView assigned in the selected preset's Enter tab</returns>
      private static PresetAssignmentModelView GetEnterTabPresetAssignment(PresetAssignmentModelView exitTabPresetAssignment)
      {
         // The exit assignment's preset must be owned by a SecurityModeSequenceModelView that has
         // at least one step; the counterpart is the assignment in step 0's StepPreset whose
         // assignable object Equals the exit one.
         return ((exitTabPresetAssignment.PresetModelView.ParentModelView as
             SecurityModeSequenceModelView).SequenceStepModelViewCollection[0]).StepPreset.PresetAssignmentModelViewCollection.First
             (p => p.AssignableObjectModelView.Equals(exitTabPresetAssignment.AssignableObjectModelView));
      }

       private void UpdateEnterAndExitPresetAssignment()
      {
        // Acts only on Switch or Dimmer zones whose load type is not Scene3Pico, in a
        // sequence-owned preset, whose current level carries all UnaffecteWhenEntering bits. For
        // example, a dimmer zone currently on restore that is moved to a plain level has
        // LevelOptions set to UnaffecteWhenExiting on both its assignment and its first-step
        // counterpart before the new level is stored.
        var zoneModelView = SelectedPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
        if (zoneModelView != null)
        {
           if (zoneModelView.ControlType == ControlType.Switch ||
                zoneModelView.ControlType == ControlType.Dimmer)
           {
              if (zoneModelView.LoadType != LoadType.Scene3Pico &&
                  SelectedPresetModelView.ParentModelView as SecurityModeSequenceModelView != null
                  && this.SelectedLevelValue != null
                  && (this.SelectedLevelValue.DisplayValue & (int)Enums.GoToLevelOption.UnaffecteWhenEntering) == (int)Enums.GoToLevelOption.UnaffecteWhenEntering)
              {
                 UpdateLevelOptionsForEnterAndExitPresetWithoutRestoreSettings (SelectedPresetAssignmentModelView,
                                                                  Enums.GoToLevelOption.UnaffecteWhenExiting,
                                                                  Enums.GoToLevelOption.UnaffecteWhenExiting);
              }
           }
        }
      }


      /// <summary>
      /// Clears all the Preset assignments and removes assignments from preset wrapper
      /// </summary>
      /// <param name="parameter">Parameter for the command</param>
      protected override void ClearAllPresetAssignments(object parameter)
      {
         // With no preset selected, the command does nothing.
         if (SelectedPresetModelView != null)
         {
            string securitymodeName = string.Empty;
            DomainObjectModelViewBase parentmodelview = SelectedPresetModelView.ParentModelView;
            // A step's preset names that step in the confirmation text; any other preset, such as
            // one owned by the sequence, uses the localized security tab label.
            if (parentmodelview is SecurityModeSequenceStepModelView)
            {
               securitymodeName = languageManager.GetString (I18NStringKey.ConfirmSelectedObjectClearAssignment,
                             parentmodelview.Name);
            }
            else
            {
               securitymodeName = languageManager.GetString (I18NStringKey.ConfirmSelectedObjectClearAssignment,
                     languageManager.GetString(I18NStringKey.ProgramSecurityModeTabSecurity));
            }
            if (ConfirmDelete(securitymodeName))
            {
               ClearAllPresetAssignmentforSelectedPreset();
            }
         }
      }

      /// <summary>
      /// Every assignment in this grid may be deleted, whatever rules the base applies.
      /// </summary>
      protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
      {
         return true;
      }

      /// <summary>
      /// Updates the assignment command type based on the preset selected and type of assignable object selected
      /// </summary>
      /// <param name="levelValue">selected level value</param>
      protected override void UpdateAssignmentCommandType(int levelValue)
      {
         var zoneModelView = SelectedPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
         if (zoneModelView != null)
         {
            // Switch and receptacle zones other than Scene3Pico always store
            // AssignmentCommandType.Restore, whatever the level, and skip the base logic; dimmers
            // and all other objects use the base update. For example, a receptacle zone set to any
            // level is saved with Restore.
            if (zoneModelView.ControlType == ControlType.Switch || zoneModelView.ControlType == ControlType.Receptacle)
            {
               if (zoneModelView.LoadType != LoadType.Scene3Pico)
               {
                  this.SelectedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Restore;
                  return;
               }
            }
         }
         base.UpdateAssignmentCommandType(levelValue);
      }

      #endregion
   }
}
