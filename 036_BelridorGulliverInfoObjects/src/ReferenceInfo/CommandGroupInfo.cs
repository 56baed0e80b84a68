/*
 * Pairs one assignment command group with the command types that belong to it. Both values are
 * fixed by the constructor and exposed through getters only.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /** @brief command group info          
    */
    [BelridorLogging]
    public class CommandGroupInfo
    {
        /** @brief List of command type */
        private List<AssignmentCommandType> assignmentCommandTypeList;
        private AssignmentCommandGroup assignmentCommandGroup;

        /// <summary>
        /// The list reference is stored as passed, with no copy. The caller and every reader of
        /// AssignmentCommandTypeList therefore share one mutable list, and a null list stays null.
        /// </summary>
        public CommandGroupInfo(AssignmentCommandGroup assignmentCommandGroup, List<AssignmentCommandType> assignmentCommandTypeList)
        {
            this.assignmentCommandGroup = assignmentCommandGroup;
            this.assignmentCommandTypeList = assignmentCommandTypeList;
        }

        /**
        * \fn public  List< AssignmentCommandType > AssignmentCommandTypeList()
        * @brief  property of  List of assignment command type
        * @return      Gets the list of assignment command type
        */
        public List<AssignmentCommandType> AssignmentCommandTypeList
        {
            get { return assignmentCommandTypeList; }
        }
        
        /**
        * \fn public  AssignmentCommandGroup ControlCommandGroup()
        * @brief  property of  AssignmentCommandGroup
        * @return      Gets the assignmentcommand group
        */
        public AssignmentCommandGroup ControlCommandGroup
        {
            get { return this.assignmentCommandGroup; }
        }
    }
}
