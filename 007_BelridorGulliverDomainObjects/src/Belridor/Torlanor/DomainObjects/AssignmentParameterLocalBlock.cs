/*
 * A plain mutable holder that pairs one parameter type with a signed value; the constructor sets
 * only those two.
 */
using System;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class has been created for use by Dimmer Local Load device. This will be local representation of 
    /// an assignment command in case of Dimmer Local load devices with Oblania Color loads connected, where if the output of the load is High-End color output, we need to send two assignments
    /// for W and (RGB) color, which means this class will be a collection of all local parameters 
    /// </summary>
    public class AssignmentParameterLocalBlock
    {
        public AssignmentParameterLocalBlock(Int32 value, Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType type)
        {
            Value = value;
            Type = type;
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 until a caller assigns it.
        /// </summary>
        public UInt32 ID { get; set; }
        public Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType Type { get; set; }
        public Int32 Value { get; set; }
    }
}
