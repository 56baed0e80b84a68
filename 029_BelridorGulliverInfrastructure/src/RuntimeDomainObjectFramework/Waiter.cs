/*
 * Tracks the completion of a device command and reports it to subscribers through
 * CommandCompleted. OnAsyncExecuteCompleted has the AsyncCallback shape and does its completion
 * work under a per-instance lock before raising the event. IsCompleted and IsProcessed are plain
 * public flags, so other code can set or clear them. GetPropertyName is the only mapping from
 * property numbers to the names carried in the event.
 */
using System;
using System.Diagnostics;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{    
    /// <summary> 
	/// Class to provide notification to the Command Completion
    /// </summary> 
    public class Waiter : IWaiter
    {        
        #region Constructor

        /// <summary>
        /// Both flags start false. This class never changes IsProcessed afterwards, so only callers
        /// set it.
        /// </summary>
        public Waiter()
        {
            isCompleted = false;
            isProcessed = false;
        }
        #endregion Constructor
             
        #region Public Properties
        
        /// <summary>
        /// Will be set to true if the command is completed
        /// </summary>
        public bool IsCompleted
        {
            get { return this.isCompleted; }
            set { this.isCompleted = value;}
        }

        public bool IsProcessed
        {
            get { return this.isProcessed; }
            set { this.isProcessed = value; }
        }

        /// <summary>
        /// The result of the command received.
        /// </summary>
        public MessageResult Result
        {
            get { return this.result;}
        }

        /// <summary>
        /// The property name of the object returned.
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName;}
        }

         /// <summary>
        /// Type of Device
        /// </summary>
        public ObjectType ObjectType
        {
            get { return this.objectType;}
        }

		#endregion Public Properties

		#region Public Event Handler

        public event CommandCompletedEventHandler CommandCompleted;

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the result and the other details of the command once completed.
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="result">the result of the execution</param>
        /// <param name="type">Type of runtime object</param>
        public void OnCommandCompleted(string propertyName, MessageResult result, ObjectType type)
        {
            // With no subscribers nothing happens. Otherwise each handler receives this waiter as
            // sender and a CommandCompletedEventArgs built from the three arguments.
            if(CommandCompleted != null)
            {
                CommandCompleted(this, new CommandCompletedEventArgs(propertyName, result, type));
            }
        }
        
        /// <summary>
		/// This delegate is called when an Asynchronous execution is completed. This is set
		/// the call back function in the constructor
		/// </summary>
		/// <param name="asynchResult"></param>
		public void OnAsyncExecuteCompleted(IAsyncResult asynchResult)
		{
            IDeviceCommand command = null;
            try
            {
                command = (IDeviceCommand)asynchResult.AsyncState;
                // Order matters inside the lock. AfterExecute runs first, then isCompleted,
                // propertyName and objectType are set before the event fires, so a handler that
                // reads the waiter's properties sees the new values. The lock only serializes
                // callbacks on this same waiter.
                lock(lockObject)
                {
                    DeviceCommandManager.GetInstance.AfterExecute(command);
                    MonitorIdentifier identifier = command.MonitorIdentifier;
                    this.isCompleted = true;
                    this.propertyName = this.GetPropertyName(identifier.PropertyNumber, identifier.IsRuntimeProperty);
                    this.objectType = identifier.ObjectType;
                    // The name is computed again rather than read from propertyName; both calls
                    // return the same string.
                    OnCommandCompleted(this.GetPropertyName(identifier.PropertyNumber, identifier.IsRuntimeProperty), this.result, this.objectType);			   
                }
            }
            // Handle critical exceptions
            catch(OutOfMemoryException)
            {
                // out of memory - let it tear
                throw;
            }
            catch(StackOverflowException)
            {
                // stack overflow - let it go
                throw;
            }
            // Handle all other exceptions by eating them and logging them
            catch (Exception ex)
            {
                // Any other exception, including the InvalidOperationException that
                // GetPropertyName throws for an unmapped property, is passed to
                // DeviceCommandManager.HandleException, written to Trace and handed to
                // ExceptionProcessor as Caught. It is not rethrown from the callback.
                DeviceCommandManager.GetInstance.HandleException(command, ex);
                Trace.WriteLine(ex);
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Caught);
            }
		}

		/// <summary>
		/// Find out the prpoerty name related to the propertynumber mentioned.
		/// </summary>
		/// <param name="propertyNumber">Property number of the property received during the callback. </param>
		/// <param name="isRuntimeProperty">Is property number corresponds to Run time property or Config property.</param>
		/// <returns>the property name</returns>
		private string GetPropertyName(ushort propertyNumber,bool isRuntimeProperty)
		{
			// Maps a property number to its name and also stores that name in propertyName. The
			// flag decides whether the number is read as a runtime property or a configuration
			// property. Runtime Level gives "Level" and configuration FadeTime gives "FadeTime";
			// any other number throws InvalidOperationException.
			if(isRuntimeProperty)
			{
				switch((RuntimePropertyNumberEnum)propertyNumber)
				{
					case RuntimePropertyNumberEnum.Level:
						this.propertyName="Level";
						break;
				
					default:
						throw new System.InvalidOperationException();

				}
				return this.propertyName;
			}
			else
			{
				switch((ConfigurationPropertyNumberEnum)propertyNumber)
				{
                    case ConfigurationPropertyNumberEnum.OccupancyProcessingState:
                        this.propertyName = "OccupancyProcessingState";
                        break;
                    case ConfigurationPropertyNumberEnum.DaylightingState:
                        this.propertyName = "DaylightingState";
                        break;
                    case ConfigurationPropertyNumberEnum.FadeTime:
                        this.propertyName = "FadeTime";
                        break;
                    default:
                        throw new System.InvalidOperationException();
                }
                return this.propertyName;
            }
		}
        #endregion
           
        #region Private Variables

        /// <summary>
		/// Flag to indicate if the command execution completed or not
		/// </summary>
        private bool isCompleted;

        /// <summary>
        /// Name of the property.
        /// </summary>
        private string propertyName;    

        /// <summary>
        /// Type of device
        /// </summary>
        private ObjectType objectType;

        /// <summary>
		/// Result of the completion of command
		/// </summary>
        private readonly MessageResult result;

        /// <summary>
        /// Private lock object, so outside code cannot take the same lock.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// To check if the response to the command is received and processed.
        /// </summary>
        private bool isProcessed;

        #endregion
    }
}
