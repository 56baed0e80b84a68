/*
 * Event data carrying the command parameter that changed, which is set once in the constructor and
 * is read-only afterwards.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public class AssignmentCommandParameterChangedEventArgs : EventArgs
    {
        public  AssignmentCommandParameter ChangedAssignmentCommandParameter { get; private set; }

        public AssignmentCommandParameterChangedEventArgs(AssignmentCommandParameter assignmentCommandParameter) 
        {
            ChangedAssignmentCommandParameter = assignmentCommandParameter;
        }
    }
}
