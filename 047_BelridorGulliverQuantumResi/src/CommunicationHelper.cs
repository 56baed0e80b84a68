/*
 * Resets communication with the first activated processor in the project, clearing the connection
 * validator before each attempt. A first SocketException flips the static flag to true and the
 * method calls itself once more; a second failure flips it back to false and ends the recursion,
 * and success also clears it. With no activated processor it only clears the validator.
 */
using System;
using System.Net.Sockets;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    public class CommunicationHelper
    {
        private static Boolean retryToSetCommunication = false;

        public static void ResetCommunicationIfRequired()
        {
            var processorModelView = FindFirstActivatedProcessorInProcessorSystem();
            ProcIPLConnectionValidator.Instance.Clean();
            if (processorModelView != null)
            {
                try
                {
                    ModelViews.CommunicationHelper.ResetCommunication(processorModelView.MacAddress);
                    retryToSetCommunication = false;
                }
                catch (SocketException)
                {
                    retryToSetCommunication = !retryToSetCommunication;
                }

                if (retryToSetCommunication)
                {
                    ResetCommunicationIfRequired();
                }
            }
        }

        /// <summary>
        /// Walks processor systems and their processors in collection order and returns the first
        /// activated one, or null.
        /// </summary>
        private static ProcessorModelView FindFirstActivatedProcessorInProcessorSystem()
        {
            foreach (var processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                foreach (var processorModelViewProcessor in processorSystemModelView.ProcessorModelViewCollection)
                {
                    if (processorModelViewProcessor.IsActivated)
                    {
                        return processorModelViewProcessor;
                    }
                }
            }

            return null;
        }
    }
}
