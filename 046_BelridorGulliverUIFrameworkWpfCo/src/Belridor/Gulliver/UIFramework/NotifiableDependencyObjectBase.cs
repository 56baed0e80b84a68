/*
 * Gives view model classes that are WPF dependency objects both property changed and property
 * changing notification. It also supplies helpers that move work onto the object's dispatcher
 * thread or onto a background thread. The SetProperty overloads compare the old and new values and
 * raise events only when the value really changes. The async raise path queues the same
 * synchronous raise through the dispatcher. OnDispose detaches every subscriber from both events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework;

/// <summary>
/// This class extends DependencyObject class, implements INotifyPropertyChanged and INotifyPropertyChanging interface.
/// It lets easier implementation of ViewModel classes that notify INotifyPropertyChanged and INotifyPropertyChanging .
/// </summary>
public class NotifiableDependencyObjectBase : DependencyObject, INotifyPropertyChanged, INotifyPropertyChanging
{
    #region Events

    /// <summary>
    /// Property changed event.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raise a property changed event.
    /// </summary>
    /// <param name="propertyName">Name of the changed property (by default the calling member, as 047's setters call it).</param>
    public virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    { 
        // Handlers run synchronously on the calling thread and nothing here marshals to the UI
        // thread; callers on other threads reach the UI thread through
        // RaisePropertyChangedEventAsync.
        if (this.PropertyChanged != null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// All the UI thread helpers pass this object's own Dispatcher, which belongs to the thread
    /// that created the object, to UtilityFunctions; this overload queues at Normal priority.
    /// </summary>
    protected DispatcherOperation RunOnUIThreadAsync(Action action)
    {
        return RunOnUIThreadAsync(action, DispatcherPriority.Normal);
    }
    protected void RunOnUIThread(Action action)
    {
        UtilityFunctions.RunOnUIThread(Dispatcher, action);
    }

    protected void RunOnSynchronizationContextThread(SendOrPostCallback action, DispatcherPriority priority)
    {
        UtilityFunctions.RunOnSynchronizationContextThread(Dispatcher, action, priority);
    }

    protected DispatcherOperation? RunOnUIThreadAsync(Action action, DispatcherPriority priority)
    {
        return RunOnUIThreadAsync(action, priority, null);
    }

    protected Thread RunOnBackgroundThread(Action action)
    {
        return UtilityFunctions.RunOnBackgroundThread(action);
    }

    protected DispatcherOperation? RunOnUIThreadAsync(Delegate action, DispatcherPriority priority, params object[]? args)
    {
        return UtilityFunctions.RunOnUIThreadAsync(Dispatcher, action, priority, args);
    }

    /// <summary>
    /// Queues the raise rather than running it, at Render priority by default, so the call returns
    /// at once and subscribers are notified later on the dispatcher thread.
    /// </summary>
    protected void RaisePropertyChangedEventAsync(string propertyName, DispatcherPriority dispatcherPriority = DispatcherPriority.Render)
    {
        RunOnUIThreadAsync(() => RaisePropertyChangedEvent(propertyName), dispatcherPriority);
    }

    [DebuggerStepThrough]
    protected void RaisePropertyChangedEvent(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Uses object.Equals, so boxed value types compare by value: a field of 5 and a newValue of 5
    /// returns false and raises no event. The field is written before PropertyChanged fires, so
    /// handlers read the new value. This overload does not raise PropertyChanging.
    /// </summary>
    protected bool SetProperty<T>(ref T field, T newValue, [CallerMemberName]string? propertyName = null)
    {
        if (!Equals(field, newValue))
        {
            field = newValue;
            if (propertyName != null)
            {
                RaisePropertyChangedEvent(propertyName);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// For values stored on a model object. After the null checks, an equal pair returns false;
    /// otherwise PropertyChanging carries the old and new values before the callback writes
    /// newValue into the model, and PropertyChanged follows. PropertyChanging is raised even when
    /// propertyName is null.
    /// </summary>
    protected bool SetProperty<TModel, T>(T oldValue, T newValue, TModel model, Action<TModel, T> callback, [CallerMemberName]string? propertyName = null)
        where TModel : class
    {
        ArgumentNullException.ThrowIfNull(model);
        ArgumentNullException.ThrowIfNull(callback);
        if (EqualityComparer<T>.Default.Equals(oldValue, newValue))
            return false;
        OnPropertyChanging(new BelridorPropertyChangingEventArgs(propertyName, oldValue, newValue));
        callback(model, newValue);
        if (propertyName != null)
        {
            this.OnPropertyChanged(propertyName);
        }

        return true;
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Walks a snapshot taken with GetInvocationList, so each handler can be removed while
    /// iterating; afterwards neither event holds references to its subscribers.
    /// </summary>
    protected virtual void OnDispose()
    {
        if (PropertyChanged != null)
        {
            foreach (var d in PropertyChanged.GetInvocationList().OfType<PropertyChangedEventHandler>())
            {
                PropertyChanged -= d as PropertyChangedEventHandler;
            }
        }
        if (PropertyChanging != null)
        {
            foreach (var d in PropertyChanging.GetInvocationList().OfType<PropertyChangingEventHandler> ())
            {
                PropertyChanging -= d as PropertyChangingEventHandler;
            }
        }
    }
    #endregion

    #region INotifyPropertyChanging Members

    public event PropertyChangingEventHandler? PropertyChanging;

    protected void OnPropertyChanging(BelridorPropertyChangingEventArgs eventArgs)
    {
        if (PropertyChanging != null)
        {
            PropertyChanging(this, eventArgs);
        }
    }

    #endregion
}
