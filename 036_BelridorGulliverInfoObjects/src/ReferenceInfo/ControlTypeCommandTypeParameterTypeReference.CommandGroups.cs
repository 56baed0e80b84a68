/*
 * Registers, for each control type, the parameters each assignment command takes and the display
 * values built from them. It also answers lookups over the command group map. Each registration
 * runs the same three calls for one control type and command pair. First it records the parameter
 * list, then it builds display values for that pair, then it stores those values under the pair.
 * Lookups scan the control type's CommandGroupInfo entries in map order and return the first
 * match.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

public partial class ControlTypeCommandTypeParameterTypeReference {
   /// <summary>
   /// Registers six rentable space state parameters for a single command on one control type,
   /// UpdateRentableSpaceProperties on RentableSpace.
   /// </summary>
   private void AddDisplayParametersToRentableSpace() {
      List<AssignmentCommandParameterType> rentableSpaceCommandParameters = [
         AssignmentCommandParameterType.RentedSpaceState,
         AssignmentCommandParameterType.AutomationEnabled,
         AssignmentCommandParameterType.InitialEntryPending,
         AssignmentCommandParameterType.TurnDownSceneActivationPending,
         AssignmentCommandParameterType.DoNotDisturbState,
         AssignmentCommandParameterType.MakeUpRoomState
      ];
      AddCommandParametersToCommandType(ControlType.RentableSpace, AssignmentCommandType.UpdateRentableSpaceProperties, rentableSpaceCommandParameters);
      var displayValues = AddPossibleDisplayParametersToControlTypeCommandType(ControlType.RentableSpace, AssignmentCommandType.UpdateRentableSpaceProperties);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, ControlType.RentableSpace, AssignmentCommandType.UpdateRentableSpaceProperties);
   }
   /// <summary>
   /// Registers seven shade commands for whatever control type is passed in, so several control
   /// types can share this mapping. Open, Close and Stop get empty parameter lists. The two
   /// stop-after commands each get a list holding one Unknown entry instead of an empty one.
   /// </summary>
   private void AddMappingForNonVenetiansShadeGroup(ControlType controlType) {
      List<AssignmentCommandParameterType> commandParameters = [AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.ShadeLevel];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.GoToShadeLevel, commandParameters);
      List<ParameterValueDisplayObject> displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.GoToShadeLevel);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.GoToShadeLevel);

      // The security variant adds SecurityOptions at the front of the list and uses
      // SecurityShadeLevel where the plain command uses ShadeLevel.
      commandParameters = [AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SecurityShadeLevel];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.GoToSecurityShadeLevel, commandParameters);
      displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.GoToSecurityShadeLevel);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.GoToSecurityShadeLevel);

      commandParameters = [];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.Open, commandParameters);
      displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.Open);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.Open);

      commandParameters = [];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.Close, commandParameters);
      displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.Close);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.Close);

      commandParameters = [];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.Stop, commandParameters);
      displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.Stop);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.Stop);

      commandParameters = [AssignmentCommandParameterType.Unknown];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.StopAfterOpen, commandParameters);
      displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.StopAfterOpen);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.StopAfterOpen);
      commandParameters = [AssignmentCommandParameterType.Unknown];
      AddCommandParametersToCommandType(controlType, AssignmentCommandType.StopAfterClose, commandParameters);
      displayValues = AddPossibleDisplayParametersToControlTypeCommandType(controlType, AssignmentCommandType.StopAfterClose);
      AddListOfDisplayValuesToControlCommandDictionary(displayValues, controlType, AssignmentCommandType.StopAfterClose);
   }
   /// <summary>
   /// Returns the group of the first CommandGroupInfo, in map order, whose command list contains
   /// the command. If a command appears in more than one group, the earlier group wins. Returns
   /// Unknown when nothing matches instead of throwing.
   /// </summary>
   public AssignmentCommandGroup GetAssignmentCommandGroup(ControlType controlType, AssignmentCommandType assignmentCommandType) {
      foreach (CommandGroupInfo item in AssignmentCommanGroupInfoReferenceMap[controlType]) {
         foreach (AssignmentCommandType lstCommandTypes in item.AssignmentCommandTypeList)
            if (lstCommandTypes == assignmentCommandType) return item.ControlCommandGroup;
      }
      return AssignmentCommandGroup.Unknown;
   }

   /// <summary>
   /// Returns the first group for the control type, in map order, that the object type's group list
   /// also contains. If a control type shares two groups with the object type, only the first one
   /// found is ever returned.
   /// </summary>
   public AssignmentCommandGroup GetAssignmentCommandGroup(AssignObjectType assignObjectType, ControlType controlType)
   {
      List<AssignmentCommandGroup> controlCommandGroups = AssignObjectTypeCommandGroupReferenceMap[assignObjectType];
      foreach (CommandGroupInfo commandInfo in AssignmentCommanGroupInfoReferenceMap[controlType])
      {
         if (controlCommandGroups.Contains(commandInfo.ControlCommandGroup))
            return commandInfo.ControlCommandGroup;
      }
      // Unlike the overload above, a failed match throws, carrying both type value strings for the
      // message.
      throw new BelridorException(I18NStringKey.ControlCommandGroupCouldNotBeFoundForControlTypeAndObjectType, controlType.GetValueString(), assignObjectType.GetValueString());
   }

   /// <summary>
   /// Finds the control type's entry for the requested group and returns its commands after the
   /// motor limit filter. Returns null when the control type has no such group, so callers must
   /// check for null.
   /// </summary>
   public List<AssignmentCommandType> GetAssignmentCommandTypeList(ControlType controlType, AssignmentCommandGroup assignmentCommandGroup) {
      foreach (CommandGroupInfo commandInfo in Instance.AssignmentCommanGroupInfoReferenceMap[controlType]) {
         // ToList builds a new list, so the removals in the filter never change the list stored in
         // the map.
         if (commandInfo.ControlCommandGroup.Equals(assignmentCommandGroup)) return GetFilteredAssignmentCommandTypesForMotorLoads(assignmentCommandGroup, commandInfo.AssignmentCommandTypeList.ToList());
      }
      return null;
   }

   /// <summary>
   /// Only MotorLimit is filtered. For example, Open, Close, StopAfterOpen, StopAfterClose under
   /// MotorLimit becomes Open, Close, while the same list under any other group comes back
   /// unchanged. Remove drops only the first matching item and does nothing when the item is
   /// absent.
   /// </summary>
   private List<AssignmentCommandType> GetFilteredAssignmentCommandTypesForMotorLoads(AssignmentCommandGroup assignmentCommandGroup, List<AssignmentCommandType> assignmentCommandTypes) {
      if (assignmentCommandGroup == AssignmentCommandGroup.MotorLimit) {
         assignmentCommandTypes.Remove(AssignmentCommandType.StopAfterOpen);
         assignmentCommandTypes.Remove(AssignmentCommandType.StopAfterClose);
      }
      return assignmentCommandTypes;
   }
}
