/*
 * Names the waits in addressing commands that can time out, each with an I18NInformation text id
 * for display.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum TimeoutDescriptions
    {
        [I18NInformation(11837)] AddressModeExit,
        [I18NInformation(11838)] WaitingForAssignment,
        [I18NInformation(11839)] WaitingForBitmaps,
        [I18NInformation(11840)] WaitingForChannelAssignments,
        [I18NInformation(11841)] WaitingForRandomization,      
        [I18NInformation(11842)] WaitingForRemoveAssignment,
        [I18NInformation(11843)] WaitingForWorkArray,
        /// <summary>
        /// The implicit members run from 0 to 6. MaxValue jumps to 255 and, unlike them, has no
        /// text id.
        /// </summary>
        MaxValue = 255
    }
}
