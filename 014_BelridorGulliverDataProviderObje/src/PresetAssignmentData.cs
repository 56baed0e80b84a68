/*
 * Exposes a preset assignment for the processor: the object it targets, as an ID and a type, the
 * command group and the command, its Xid, and a byte block of GUI data. The targeted object comes
 * from the assignment's processor-specific lookup, which is called again on every property read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
 

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresetAssignmentData : DataObjectBase
    {
        private PresetAssignment presetAssignment;

        public PresetAssignmentData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject) 
            : base(domainObject)
        {
            presetAssignment = domainObject as PresetAssignment;
        }

        public Int64 AssignableObjectID
        {
            get
            {
                return presetAssignment.GetProcessorAssignableObject().Id;
            }
        }

        public Int64 AssignableObjectType
        {
            get
            {
                return GetDefaultObjectType(presetAssignment.GetProcessorAssignableObject());
            }
        }

        public Int64 AssignmentCommandGroup
        {
            get
            {
                return (UInt32) presetAssignment.AssignmentCommandGroup;
            }
        }

        public Int64 AssignmentCommand
        {
            get
            {
                // The command comes from the assignment's processor-specific command type, cast to
                // int, rather than from a stored field.
                return (int) presetAssignment.GetProcessorAssignmentCommandType();
            }
        }

        public string Xid
        {
            get
            {
                return presetAssignment.Xid;
            }
        }

        public byte[] GUIDataForExtraction
        {
            get
            {
                // Starts with the single byte from GetAssignmentParameterData, then appends each
                // parameter type as a two-byte ushort in the machine's byte order. For example,
                // two parameter types give 1 + 2 × 2 = 5 bytes.
                List<byte> guiDataList = new List<byte>();

                guiDataList.Add(presetAssignment.GetAssignmentParameterData());

                foreach ( AssignmentCommandParameterType parameterType in presetAssignment.GetAssignmentCommandParameterType() )
                {
                    guiDataList.AddRange( BitConverter.GetBytes( (ushort) parameterType ) );
                }

                return guiDataList.ToArray();
            }
        }

        /// <summary>
        /// Clears the assignment only for an explicit dispose guarded by isDisposed, then disposes
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    presetAssignment = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
