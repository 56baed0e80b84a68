/*
 * Internal contract for objects holding assignment command parameters keyed by type: set stores an
 * int value, get returns the parameter, and the two Raise methods pair with the two events.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal interface IAssignmentCommandParameterOwner
    {
        void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue);
        AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType parameterType);

        void RaiseAssignmentCommandPropertyChanged(AssignmentCommandParameter assignmentCommandParameter);

        void RaiseAssignmentCommandParameterListCleared();

        event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged;

        event System.EventHandler AssignmentCommandParameterListCleared;
    }
}
