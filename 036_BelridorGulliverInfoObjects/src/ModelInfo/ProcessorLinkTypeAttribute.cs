/*
 * Attribute carrying one ProcessorLinkType value, set in the constructor and changeable through
 * the property afterwards.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ProcessorLinkTypeAttribute : Attribute
    {
        private ProcessorLinkType processorLinkType;

        public ProcessorLinkTypeAttribute(ProcessorLinkType processorLinkType)
        {
            this.processorLinkType = processorLinkType;
        }

        public ProcessorLinkType ProcessorLinkType
        {
            get { return processorLinkType; }
            set { processorLinkType = value; }
        }
    }
}
