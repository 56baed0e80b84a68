/*
 * Builds the event arguments for app-wide UI notifications. UICommunicationEventArgs pairs a
 * UICommunicationType with a UI context and a data payload, and its constructors chain down to the
 * UIEventArgs base, which stores the context and the data. CloseProjectEventArgs pins the type to
 * CloseProject and adds a SaveRequired flag that starts true. The remaining classes do not derive
 * from UIEventArgs; they are mutable property bags for opening, converting and saving projects.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Threading;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    /// <summary>
    /// Every constructor ends in the base call with the context and data and then records the type;
    /// none checks the type for null.
    /// </summary>
    public class UICommunicationEventArgs : UIEventArgs
    {
        /// <summary>
        /// Data defaults to null here, so new
        /// UICommunicationEventArgs(UICommunicationType.SaveProject) carries the Application
        /// context and no payload.
        /// </summary>
        public UICommunicationEventArgs(UICommunicationType communicationType)
            : this(communicationType, null)
        {
        }

        /// <summary>
        /// Supplies UIContext.Application as the context and forwards to the three-argument
        /// overload that takes a single object.
        /// </summary>
        public UICommunicationEventArgs(UICommunicationType communicationType, object data)
            : this(UIContext.Application, communicationType, data)
        {
        }

        /// <summary>
        /// A single payload argument binds here rather than to the params overload, because a match
        /// in normal form beats an expanded params match, so Data is that object itself.
        /// </summary>
        public UICommunicationEventArgs(UIContext uiContext, UICommunicationType communicationType, object data)
            : base(uiContext, data)
        {
            UICommunicationType = communicationType;
        }

        /// <summary>
        /// Two or more payload values, or none, bind here and are packed into one object[] that
        /// becomes Data. Passing a and b gives Data equal to an array holding a and b, and passing
        /// no payload gives an empty array rather than null. A variable already typed object[] also
        /// binds here and is used as the array without further wrapping.
        /// </summary>
        public UICommunicationEventArgs(UIContext uiContext, UICommunicationType communicationType, params object[] data)
            : base(uiContext, data)
        {
            UICommunicationType = communicationType;
        }

        /// <summary>
        /// Set only by the constructors; the private setter keeps the type fixed after
        /// construction.
        /// </summary>
        public UICommunicationType UICommunicationType { get; private set; }

        public override string ToString()
        {
            // Prefixes the base text with the type's name, for example "UIComm.CloseProject "
            // followed by the bracketed context and the Args part that the base ToString produces.
            return $"UIComm.{UICommunicationType} {base.ToString()}";
        }
    }

    /// <summary>
    /// The event args used with the <see cref="UICommunicationType.CloseProject"/> communication.
    /// </summary>
    public class CloseProjectEventArgs : UICommunicationEventArgs
    {
        /// <summary>
        /// Indicates whether unsaved project changes should be
        /// saved before the project is closed.  The default is
        /// true.
        /// </summary>
        public bool SaveRequired = true;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CloseProjectEventArgs()
            : base(UICommunicationType.CloseProject)
        {
        }

        /// <summary>
        /// Constructor which takes data.
        /// </summary>
        public CloseProjectEventArgs(object data)
            : base(UICommunicationType.CloseProject, data)
        {
        }

        /// <summary>
        /// Constructor which takes the UI context and data.
        /// </summary>
        public CloseProjectEventArgs(UIContext uiContext, object data)
            : base(uiContext, UICommunicationType.CloseProject, data)
        {
        }
    }

    /// <summary>
    /// The event args used with the <see cref="UICommunicationType.OpenProject"/> communication.
    /// </summary>
    public class OpenProjectEventArgs
    {
        /// <summary>
        /// default constructor.
        /// </summary>
        public OpenProjectEventArgs()
        {
        }
        /// <summary>
        /// property for version mismatch
        /// </summary>
        public bool IsOlderVersionProjectInPlaces { get; set; }

        /// <summary>
        /// property indicating whether the project is local
        /// </summary>
        public bool IsLocalProject {
            // No initializer, so the flag is false until a caller sets it.
            get; set;
        }

        /// <summary>
        /// property for full path to the project
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// property indicating whether the project opens as a new project
        /// </summary>
        public bool OpenAsNewProject { get; set; }

        /// <summary>
        /// property to NotifyCommand Cancel
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// property to check if controller is in templated system live edit
        /// </summary>
        public bool IsTemplatedSystemInLiveEdit { get; set; }
    }

    /// <summary>
    /// The event args used with the <see cref="UICommunicationType.ConvertDatabaseToHydraUserConfirmation"/> communication.
    /// </summary>
    public class ConvertDatabaseToHydraEventArgs
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ConvertDatabaseToHydraEventArgs()
        {
        }

        /// <summary>
        /// Whether conversion cancelled by user. Default is false.
        /// </summary>
        public bool ConversionCancelledByUser { get; set; } = false;
    }

    /// <summary>
    /// The event args used when saving a project with notes.
    /// </summary>
    public class SaveProjectWithNotesEventArgs
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SaveProjectWithNotesEventArgs()
        {
        }
        /// <summary>
        /// The version operation type
        /// </summary>
        public VersionOperationTypes VersionOperationType { get; set; }
        /// <summary>
        /// Notes to be saved
        /// </summary>
        public string Notes { get; set; }
    }
}
