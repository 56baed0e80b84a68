/*
 * Holds one device command and sends it to the runtime server's device command server. A command
 * targets either a single monitored property (with an optional value, an immediate-update flag and
 * a cancellation token) or a multi-property value. Every Execute overload follows the same
 * sequence: DeviceCommandManager.BeforeExecute, then the server call, then AfterExecute. If the
 * server call throws, the exception goes to HandleException and the exception processor at Hard
 * severity, AfterExecute still runs, and the caller gets null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	[Serializable]  
	public class DeviceCommandBase : IDeviceCommand
	{
		public DeviceCommandBase(DeviceCommandType deviceCommandType, LeafMonitorIdentifier monitorIdentifier, CancellationToken cancellationToken = default)
		{
			this.deviceCommandType = deviceCommandType;
			this.monitorIdentifier = monitorIdentifier;
            this.CancellationToken = cancellationToken;
		}

		/// <summary>
		/// Chaining to the two-argument constructor leaves CancellationToken at its default, so a
		/// token for value-carrying commands can only be supplied through the property setter.
		/// </summary>
		public DeviceCommandBase(DeviceCommandType deviceCommandType, LeafMonitorIdentifier monitorIdentifier, object value) : this (deviceCommandType, monitorIdentifier)
		{
		   propertyValue = value;
		}

		public DeviceCommandBase(DeviceCommandType deviceCommandType, LeafMonitorIdentifier monitorIdentifier, object value, bool updateImmediately) : this (deviceCommandType, monitorIdentifier, value)
		{
			this.updateImmediately = updateImmediately;
		}

		/// <summary>
		/// This form leaves monitorIdentifier null, updateImmediately true and CancellationToken at
		/// its default, so ObjectId falls through to the multi-property value.
		/// </summary>
		public DeviceCommandBase(DeviceCommandType deviceCommandType, MultiPropertyMonitorValue multiPropertyMonitorValue)
		{
			this.deviceCommandType = deviceCommandType;
			this.multiPropertyMonitorValue = multiPropertyMonitorValue;
		}

		public DeviceCommandType DeviceCommandType
		{
			get
			{
				return deviceCommandType;
			}
		}

		public LeafMonitorIdentifier MonitorIdentifier
		{
			get
			{
				return monitorIdentifier;
			}
		}

		public MultiPropertyMonitorValue MultiPropertyMonitorValue
		{
			get
			{
				return multiPropertyMonitorValue;
			}
		}

		/// <summary>
		/// The single-property identifier wins whenever it is set; the code assumes at least one of
		/// the two targets was supplied.
		/// </summary>
		public uint ObjectId
		{
			get
			{
				if (MonitorIdentifier != null)
				{
					return MonitorIdentifier.ObjectId;
				}

				return MultiPropertyMonitorValue.ObjectId;
			}
		}

		public object Value
		{
			get
			{
				return propertyValue;
			}
		}

		public bool UpdateImmediately
		{
			get
			{
				return (updateImmediately);
			}
		}

        public CancellationToken CancellationToken { get; set; }

		public MessageResult Execute()
		{
			return ExecuteInternal(false);
		}

		public MessageResult Execute(bool sendToAllSystems)
		{
			return ExecuteInternal(sendToAllSystems);
		}

        /// <summary>
        /// Targets the listed systems; the pre/post hooks and exception handling match
        /// ExecuteInternal, and result stays null if the call throws.
        /// </summary>
        public MessageResult Execute(List<ushort> systemIDs)
        {
            MessageResult result = null;
            DeviceCommandManager.GetInstance.BeforeExecute(this);
            try
            {
                result = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().Execute(this, systemIDs, this.CancellationToken);
            }
            catch (Exception exception)
            {
                DeviceCommandManager.GetInstance.HandleException(this, exception);
                Infrastructure.ExceptionFramework.ExceptionProcessor.ProcessException(exception, Infrastructure.ExceptionFramework.ExceptionSeverity.Hard);
            }
            DeviceCommandManager.GetInstance.AfterExecute(this);
            return result;
        }

        /// <summary>
        /// The flag is passed straight to the server, which uses it to choose between all systems
        /// and the default target.
        /// </summary>
        private MessageResult ExecuteInternal(bool sendToAllSystems)
		{
			MessageResult result = null;
			DeviceCommandManager.GetInstance.BeforeExecute(this);
			try
			{
				result = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().Execute(this, sendToAllSystems, this.CancellationToken);
			}
			catch (Exception exception)
			{
				DeviceCommandManager.GetInstance.HandleException(this, exception);
				Infrastructure.ExceptionFramework.ExceptionProcessor.ProcessException(exception, Infrastructure.ExceptionFramework.ExceptionSeverity.Hard);
			}
			DeviceCommandManager.GetInstance.AfterExecute(this);
			return result;
		}

		private object propertyValue;
		/// <summary>
		/// Defaults to true, so only the four-argument constructor can turn it off.
		/// </summary>
		private bool updateImmediately = true;
		private DeviceCommandType deviceCommandType;
		private LeafMonitorIdentifier monitorIdentifier;
		private MultiPropertyMonitorValue multiPropertyMonitorValue;
	}
}
