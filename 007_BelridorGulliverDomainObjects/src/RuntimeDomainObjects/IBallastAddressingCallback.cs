using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Ballast Addressing Callback Interface
    /// </summary>
    public interface IBallastAddressingCallback
    {
        /// <summary>
        /// Process Addressed Ballasts Response
        /// </summary>
        /// <param name="addressedBallasts"></param>
        void ProcessAddressedBallastsReponse(List<EnclosureDevice> addressedBallasts);

        /// <summary>
        /// Process Failed Ballasts Response
        /// </summary>
        /// <param name="failedBallasts"></param>
        void ProcessFailedBallastsResponse(List<EnclosureDevice> failedBallasts);

        /// <summary>
        /// Process Unaddressed Ballasts Response
        /// </summary>
        /// <param name="unaddressedBallasts"></param>
        void ProcessUnaddressedBallastsResponse(Dictionary<LinkNode, List<bool>> unaddressedBallasts);

        /// <summary>
        /// Process Enter Addressing Mode Response
        /// </summary>
        /// <param name="commandStatus"></param>
        void ProcessEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus);

        /// <summary>
        /// Process Finalize Addressing Response
        /// </summary>
        /// <param name="commandStatus"></param>
        void ProcessFinalizeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus);

        /// <summary>
        /// Process Initialize Addressing Response
        /// </summary>
        /// <param name="commandStatus"></param>
        void ProcessInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus);

        /// <summary>
        /// Process Exit Addressing Response
        /// </summary>
        /// <param name="commandStatus"></param>
        void ProcessExitAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus);
        
        /// <summary>
        /// Process Changing Component Number Response
        /// </summary>
        /// <param name="commandStatus"></param>
        void ProcessChangingComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus);

        /// <summary>
        /// Process Unassign Component Number Response
        /// </summary>
        /// <param name="commandStatus"></param>
        void ProcessUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus);

        /// <summary>
        /// ProcessAreasAffectedByFailedBallastsResponse
        /// </summary>
        /// <param name="areasAffected"></param>
        void ProcessAreasAffectedByFailedBallastsResponse(List<uint> areasAffected);
    }
}
