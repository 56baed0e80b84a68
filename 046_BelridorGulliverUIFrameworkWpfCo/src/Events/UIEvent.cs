/*
 * Defines the message types carried by the UI event messenger, each wrapping one args payload
 * exposed as UIEventArgs. The messenger routes by the exact message type, so classes that share an
 * args type, such as UICommunicationEvent, ModalDialogOpenClose and EscapeKeyPressedEvent, reach
 * separate subscribers. Every type needs a public constructor that takes its args alone, because
 * publishing creates instances by reflection from that single argument.
 */
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    //Base type for all UIEvents
    public abstract class UIEventBase<TArgs>
    {
        /// <summary>
        /// Protected, so only derived event types construct it; the payload is set once and has no
        /// setter.
        /// </summary>
        protected UIEventBase(TArgs args)
        {
            UIEventArgs = args;
        }

        public TArgs UIEventArgs { get; }
    }

    // Non-Generic base type for all UIEvents that use UIEventArgs
    // (the vast majority of publish/subscribe usage in Designer)
    public abstract class UIEventBase : UIEventBase<UIEventArgs>
    {
        /// <summary>
        /// Fixes the payload type to UIEventArgs, so these events are published and subscribed with
        /// TArgs set to UIEventArgs.
        /// </summary>
        protected UIEventBase(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    /// <summary>
    /// Each closed type is its own message type, so ObjectSelectedEvent&lt;A&gt; subscribers never
    /// see ObjectSelectedEvent&lt;B&gt; or the non-generic ObjectSelectedEvent.
    /// </summary>
    public class ObjectSelectedEvent<TSelection> : UIEventBase<UIEventArgs<TSelection>>
    {
        public ObjectSelectedEvent(UIEventArgs<TSelection> UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ObjectSelectedEvent : UIEventBase
    {
        public ObjectSelectedEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class BeforeObjectSelectionEvent : UIEventBase
    {
        public BeforeObjectSelectionEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ObjectDeSelectedEvent : UIEventBase
    {
        public ObjectDeSelectedEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class UIStateQueryEvent : UIEventBase
    {
        public UIStateQueryEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ObjectDeletedEvent : UIEventBase
    {
        public ObjectDeletedEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    /// <summary>
    /// Published with a communication type as token through the extension methods, so subscribers
    /// receive only the type they registered for.
    /// </summary>
    public class UICommunicationEvent : UIEventBase<UICommunicationEventArgs>
    {
        public UICommunicationEvent(UICommunicationEventArgs EventArgs) : base(EventArgs)
        {
        }
    }

    /// <summary>
    /// The ModalDialogOpenClose event indicates that a modal dialog has been opened or closed.
    /// This event allows multiple dialogs to be opened and closed independently of each other.
    /// </summary>
    public class ModalDialogOpenClose : UIEventBase<UICommunicationEventArgs>
    {
        public ModalDialogOpenClose(UICommunicationEventArgs EventArgs) : base(EventArgs)
        {
        }
    }

    public class CloseProjectEvent : UIEventBase<CloseProjectEventArgs>
    {
        public CloseProjectEvent(CloseProjectEventArgs EventArgs) : base(EventArgs)
        {
        }
    }

    public class DragDropEvent : UIEventBase<DragDropEventArgs>
    {
        public DragDropEvent(DragDropEventArgs args) : base(args)
        {
        }
    }

    public class LoadSelectionEvent : UIEventBase
    {
        public LoadSelectionEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class LoadCancellationEvent : UIEventBase
    {
        public LoadCancellationEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    /// <summary>
    /// As with the other generic events, each tab type argument forms a separate channel.
    /// </summary>
    public class TabPreloadRequestEvent<TTab> : UIEventBase<UIEventArgs<TTab>>
    {
        public TabPreloadRequestEvent(UIEventArgs<TTab> UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ActionSelectorChangedEvent<TAction> : UIEventBase<UIEventArgs<TAction>>
    {
        public ActionSelectorChangedEvent(UIEventArgs<TAction> UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ActionSelectorChangingEvent<TAction> : UIEventBase<UIEventArgs<TAction>>
    {
        public ActionSelectorChangingEvent(UIEventArgs<TAction> UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ComposerInitializedEvent : UIEventBase<UIEventArgs<ViewComposer>>
    {
        public ComposerInitializedEvent(UIEventArgs<ViewComposer> UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class PopupInitializedEvent : UIEventBase<UIEventArgs<string>>
    {
        public PopupInitializedEvent(UIEventArgs<string> UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class ReportSelectionChangedEvent : UIEventBase
    {
        public ReportSelectionChangedEvent(UIEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }

    public class EscapeKeyPressedEvent : UIEventBase<UICommunicationEventArgs>
    {
        public EscapeKeyPressedEvent(UICommunicationEventArgs UIEventArgs) : base(UIEventArgs)
        {
        }
    }
}
