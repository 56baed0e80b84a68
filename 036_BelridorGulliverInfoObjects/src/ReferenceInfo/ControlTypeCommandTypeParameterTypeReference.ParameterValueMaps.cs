/*
 * Looks up the selectable parameter values for a control type and command, and builds the two
 * reference maps behind that lookup. The private add methods register display values per control
 * type and command, and command groups per control type. The public getters read the registered
 * values through Instance. A control type and command must be registered before they are queried,
 * or the dictionary indexer throws KeyNotFoundException. The three-argument getter filters by
 * parameter kind for level and fast on/off commands, and hands every other command to the
 * two-argument getter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N.ResourceManagement;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

public partial class ControlTypeCommandTypeParameterTypeReference
{
    /// <summary>
    /// Gets the default list of parameter values based on Control Type and Command Type.
    /// </summary>
    public static ReadOnlyCollection<ParameterValueDisplayObject> GetDefaultListOfParameters(
        ControlType controlType,
        AssignmentCommandType commandType,
        AssignmentCommandParameterType parameterType)
    {
        var parameterList = new List<ParameterValueDisplayObject>();
        parameterList.AddRange(Instance.ControlCommandDisplayParameterValues[controlType][commandType]);
        // For GotoLevelWithOptions, FastOn and FastOff, only entries whose ParameterType equals
        // parameterType are kept, and the locking-options check of the other overload is not
        // applied on this path.
        if (commandType == AssignmentCommandType.GotoLevelWithOptions || commandType is AssignmentCommandType.FastOn or AssignmentCommandType.FastOff)
        {
            return parameterList.Where(p => p.ParameterType == parameterType).ToList().AsReadOnly();
        }

        // Other commands ignore parameterType, and the list filled above is not used; the overload
        // rebuilds it.
        return GetDefaultListOfParameters(controlType, commandType).AsReadOnly();
    }

    /// <summary>
    /// Gets the default list of parameter values based on Control Type and Command Type.
    /// </summary>
    public static List<ParameterValueDisplayObject> GetDefaultListOfParameters(
        ControlType controlType,
        AssignmentCommandType command)
    {
        var parameterList = new List<ParameterValueDisplayObject>();

        // GotoLevelWithOptions yields an empty list for control types without locking options; any
        // other command yields all registered values. The result is a new list, so callers can
        // change it without touching the map.
        if (command != AssignmentCommandType.GotoLevelWithOptions || controlType.DoesSupportLockingOptions())
        {
            parameterList.AddRange(Instance.ControlCommandDisplayParameterValues[controlType][command]);
        }

        return parameterList;
    }

    private void AddListOfCommandGroupsToControlTypeDictionary(ControlType controlType,
                                                               AssignmentCommandGroup assignmentCommandGroup)
    {
        var listOfValidCommandTypes = AddAssignmentCommandTypesToCommandGroup(controlType, assignmentCommandGroup);
        var commandGroupInfo = new CommandGroupInfo(assignmentCommandGroup, listOfValidCommandTypes);
        List<CommandGroupInfo>? commandGroups = null;
        // Appends to the existing list, so registering the same group twice for a control type
        // adds a duplicate entry, unlike the display-value map.
        if (AssignmentCommanGroupInfoReferenceMap.ContainsKey(controlType))
        {
            commandGroups = AssignmentCommanGroupInfoReferenceMap[controlType];
            commandGroups.Add(commandGroupInfo);
        }
        else
        {
            commandGroups = new List<CommandGroupInfo>();
            commandGroups.Add(commandGroupInfo);
            AssignmentCommanGroupInfoReferenceMap.Add(controlType, commandGroups);
        }
    }

    private void AddListOfDisplayValuesToControlCommandDictionary(
        List<ParameterValueDisplayObject> parameterValueDisplayList, ControlType controlType,
        AssignmentCommandType assignmentCommandType)
    {
        Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>>? commandTypeParameterMap = null;
        if (controlCommandDisplayParameterValues.ContainsKey(controlType))
        {
            commandTypeParameterMap = controlCommandDisplayParameterValues[controlType];
            // A second registration of the same control type and command throws rather than
            // overwriting, so each pair maps to exactly one list.
            if (commandTypeParameterMap.ContainsKey(assignmentCommandType))
            {
                throw new BelridorException(ResourceKeys.InfoObject_CommanTypeRegisterredMultipleTimes);
            }

            // The caller's list is stored as is, so later changes to parameterValueDisplayList
            // show up in lookups.
            commandTypeParameterMap.Add(assignmentCommandType, parameterValueDisplayList);
        }
        else
        {
            commandTypeParameterMap = new Dictionary<AssignmentCommandType, List<ParameterValueDisplayObject>>();
            commandTypeParameterMap.Add(assignmentCommandType, parameterValueDisplayList);
            controlCommandDisplayParameterValues.Add(controlType, commandTypeParameterMap);
        }
    }
}
