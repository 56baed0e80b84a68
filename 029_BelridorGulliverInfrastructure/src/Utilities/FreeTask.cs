/*
 * Wraps Task and Task<TResult> in record structs that async methods can declare as their return
 * type, await directly, and convert to and from Task without casts. The AsyncMethodBuilder
 * attributes point each struct at a nested builder that forwards every call to the matching
 * AsyncTaskMethodBuilder. An async FreeTask method therefore behaves like an async Task method,
 * and the caller receives the builder's Task wrapped in the struct.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Represents a non-generic task that's usable as an async method return type.
    /// </summary>
    [AsyncMethodBuilder(typeof(FreeTask.FreeTaskMethodBuilder))]
    public readonly record struct FreeTask
    {
        public FreeTask( Task Task ) => this.Task = Task;

        /// <summary>
        /// default(FreeTask) leaves Task null, so GetAwaiter on it throws NullReferenceException
        /// and converting it yields a null Task.
        /// </summary>
        public Task Task { get; init; }

        /// <summary>
        /// Awaiting a FreeTask is awaiting its Task, so exceptions and context capture follow the
        /// usual Task rules.
        /// </summary>
        public TaskAwaiter GetAwaiter() => Task.GetAwaiter();

        public static implicit operator FreeTask( Task task ) => new FreeTask( task );
        public static implicit operator Task( FreeTask freeTask ) => freeTask.Task;
        /// <summary>
        /// Lets the DispatcherOperation returned by Dispatcher.InvokeAsync or BeginInvoke be
        /// returned or stored as a FreeTask by taking its Task.
        /// </summary>
        public static implicit operator FreeTask( DispatcherOperation op ) => new FreeTask( op.Task );

        public void Deconstruct( out Task Task ) => Task = this.Task;

        /// <summary>
        /// Represents the method builder type for FreeTask, enabling its use as a method return type for an async method.
        /// </summary>
        public sealed class FreeTaskMethodBuilder
        {
            /// <summary>
            /// An async method returning FreeTask calls Create first, then Start to run the body up
            /// to its first await, reads Task to hand to the caller, uses the Await methods to
            /// schedule resumption, and ends with SetResult or SetException.
            /// </summary>
            private AsyncTaskMethodBuilder TaskBuilder = AsyncTaskMethodBuilder.Create();
            public static FreeTaskMethodBuilder Create() => new FreeTaskMethodBuilder();
            public void Start<TStateMachine>( ref TStateMachine stateMachine )
                where TStateMachine : IAsyncStateMachine => TaskBuilder.Start( ref stateMachine );
            public void SetStateMachine( IAsyncStateMachine stateMachine ) => TaskBuilder.SetStateMachine( stateMachine );
            public void SetException( Exception exception ) => TaskBuilder.SetException( exception );
            public void SetResult() => TaskBuilder.SetResult();
            public void AwaitOnCompleted<TAwaiter, TStateMachine>( ref TAwaiter awaiter, ref TStateMachine stateMachine )
                where TAwaiter : INotifyCompletion
                where TStateMachine : IAsyncStateMachine => TaskBuilder.AwaitOnCompleted( ref awaiter, ref stateMachine );

            public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>( ref TAwaiter awaiter, ref TStateMachine stateMachine )
                where TAwaiter : ICriticalNotifyCompletion
                where TStateMachine : IAsyncStateMachine => TaskBuilder.AwaitUnsafeOnCompleted( ref awaiter, ref stateMachine );

            /// <summary>
            /// The implicit conversion from Task wraps the builder's Task, so the caller's FreeTask
            /// completes when the async method does.
            /// </summary>
            public FreeTask Task => (FreeTask)TaskBuilder.Task;
        }

        /// <summary>
        /// Represents the method builder type for FreeTask, enabling its use as a method return type for an async method.
        /// </summary>
        public sealed class FreeTaskMethodBuilder<TResult>
        {
            private AsyncTaskMethodBuilder<TResult> TaskBuilder = AsyncTaskMethodBuilder<TResult>.Create();
            public static FreeTaskMethodBuilder<TResult> Create() => new FreeTaskMethodBuilder<TResult>();
            public void Start<TStateMachine>( ref TStateMachine stateMachine )
                where TStateMachine : IAsyncStateMachine => TaskBuilder.Start( ref stateMachine );
            public void SetStateMachine( IAsyncStateMachine stateMachine ) => TaskBuilder.SetStateMachine( stateMachine );
            public void SetException( Exception exception ) => TaskBuilder.SetException( exception );
            /// <summary>
            /// Works like the non-generic builder, except that SetResult carries the method's
            /// return value into the Task&lt;TResult&gt;.
            /// </summary>
            public void SetResult( TResult result ) => TaskBuilder.SetResult( result );
            public void AwaitOnCompleted<TAwaiter, TStateMachine>( ref TAwaiter awaiter, ref TStateMachine stateMachine )
                where TAwaiter : INotifyCompletion
                where TStateMachine : IAsyncStateMachine => TaskBuilder.AwaitOnCompleted( ref awaiter, ref stateMachine );

            public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>( ref TAwaiter awaiter, ref TStateMachine stateMachine )
                where TAwaiter : ICriticalNotifyCompletion
                where TStateMachine : IAsyncStateMachine => TaskBuilder.AwaitUnsafeOnCompleted( ref awaiter, ref stateMachine );

            public FreeTask<TResult> Task => (FreeTask<TResult>)TaskBuilder.Task;
        }
    }

    /// <summary>
    /// Points at the open generic nested builder, so an async FreeTask&lt;T&gt; method returns its
    /// value through FreeTaskMethodBuilder&lt;T&gt;.
    /// </summary>
    [AsyncMethodBuilder(typeof(FreeTask.FreeTaskMethodBuilder<>))]
    public readonly record struct FreeTask<TResult>
    {
        public FreeTask( Task<TResult> Task ) => this.Task = Task;

        /// <summary>
        /// As a record struct, two FreeTask&lt;TResult&gt; values are equal when they hold the same
        /// Task reference, since Task keeps reference equality.
        /// </summary>
        public Task<TResult> Task { get; init; }

        public TaskAwaiter<TResult> GetAwaiter() => Task.GetAwaiter();

        public static implicit operator FreeTask<TResult>( Task<TResult> task ) => new FreeTask<TResult>( task );
        public static implicit operator Task<TResult>( FreeTask<TResult> freeTask ) => freeTask.Task;
        /// <summary>
        /// A DispatcherOperation&lt;TResult&gt; from Dispatcher.InvokeAsync converts directly, so
        /// awaiting it yields the dispatched function's return value.
        /// </summary>
        public static implicit operator FreeTask<TResult>( DispatcherOperation<TResult> op ) => new FreeTask<TResult>( op.Task );

        public void Deconstruct( out Task<TResult> Task ) => Task = this.Task;
    }
}
