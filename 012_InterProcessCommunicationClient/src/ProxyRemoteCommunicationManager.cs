/*
 * Starts the server executable as a child process and connects to it through three anonymous
 * pipes, then uses the client to run constructors and methods of remote types on the server. Each
 * remote type is mapped to a local proxy type. CreateInstance builds a proxy after the server has
 * constructed the real object, and the proxy forwards its calls through RemoteInvoke. Events that
 * the server raises arrive on a background listener and go to the proxy most recently created for
 * that remote type. StartService must succeed before any other call, because pipeClient is only
 * assigned there. EndService or Dispose kills the child process and closes the pipes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using static InterProcessCommunicationUtility.BinarySerializer;

namespace InterProcessCommunicationClient
{
    /// <summary>
    /// Hosts the service in a newly created process.
    /// </summary>
    [BelridorLoggingAttribute]
    public class ProxyRemoteCommunicationManager : IDisposable
    {
        /// <summary>
        /// Null until StartService runs; CreateInstance and RemoteInvoke dereference it without
        /// checking.
        /// </summary>
        private CommunicationClient? pipeClient;
        private Process? serverProcess;

        private readonly string communicationServerExeFullPath;
        /// <summary>
        /// Keys are remote types and values are local proxy types; RemoteInvoke searches it in
        /// reverse, from proxy type to remote type.
        /// </summary>
        private readonly Dictionary<Type, Type> remoteTypeToProxyTypeMapping;
        /// <summary>
        /// Holds one proxy object per remote type; a later CreateInstance for the same type
        /// replaces the earlier proxy as the event receiver.
        /// </summary>
        private readonly Dictionary<Type, object> remoteTypeToProxyObjectMapping;

        private static ILogger<ProxyRemoteCommunicationManager> Log => BelridorLogging<ProxyRemoteCommunicationManager>.Log;

        public ProxyRemoteCommunicationManager(Dictionary<Type, Type> remoteTypeToProxyTypeMapping, string communicationServerExeFullPath)
        {
            this.communicationServerExeFullPath = communicationServerExeFullPath;
            this.remoteTypeToProxyTypeMapping = remoteTypeToProxyTypeMapping;
            remoteTypeToProxyObjectMapping = [];
            foreach (Type remoteType in remoteTypeToProxyTypeMapping.Keys)
            {
                // Each key is seeded with null, so an event that arrives before any proxy exists
                // is treated as a type whose proxy cannot receive notifications.
                remoteTypeToProxyObjectMapping.Add(remoteType, null!);
            }
        }

        /// <summary>
        /// Start the remote service 
        /// </summary>
        /// <returns>Remote service connection status</returns>
        public bool StartService()
        {
            // Checking before any pipe is created means an invalid path leaves no pipes open.
            if(File.Exists(communicationServerExeFullPath) == false)
                throw new InvalidOperationException("Invalid executable path");

#pragma warning disable CA1416 // Platform compatibility 
            // Seen from this process: requests go out on pipeWriter, while replies and events come
            // in on pipeReader and eventReader. The client ends are made inheritable so the child
            // process can open them from their handle strings.
            AnonymousPipeServerStream pipeReader = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);
            AnonymousPipeServerStream pipeWriter = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable);
            AnonymousPipeServerStream eventReader = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);

            ProcessStartInfo startInfo = new()
            {
                FileName = communicationServerExeFullPath,
                UseShellExecute = false,
                CreateNoWindow = true,
                Arguments = CoreInfrastructureUtilities.IsRunningAsWindowsPackage.ToString(), // Passing as commands
            };
            // Arguments begins as "True" or "False"; when running as a Windows package, a space
            // and the current package name are appended, for example "True SomePackage".
            if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
            {
                // Specifying current package name
                MSIXGulliverConfiguration config = (MSIXGulliverConfiguration)GulliverCoreConfiguration.Instance;
                startInfo.Arguments += " " + config.CurrentPackageName;
            }
            // The child reads this variable to find its parent's process id and the three client
            // handles, given in the form pid=..&write=..&read=..&eventRead=..&.
            startInfo.Environment[InterProcessCommunicationUtility.Utility.InterprocessCommunicationVarName] =
                $"pid={Process.GetCurrentProcess().Id}&" +
                $"write={pipeWriter.GetClientHandleAsString()}&" +
                $"read={pipeReader.GetClientHandleAsString()}&" +
                $"eventRead={eventReader.GetClientHandleAsString()}&";
            Process remoteProcess = new() { StartInfo = startInfo, EnableRaisingEvents = true };
            // Start must come before the local client handles are released, or the child could not
            // inherit them.
            remoteProcess.Start();
            serverProcess = remoteProcess;

            // After this only the child holds the client ends, so when the child exits, reads on
            // these pipes reach end of stream.
            pipeReader.DisposeLocalCopyOfClientHandle();
            pipeWriter.DisposeLocalCopyOfClientHandle();
            eventReader.DisposeLocalCopyOfClientHandle();
#pragma warning restore CA1416

            // The pipes passed in are AnonymousPipeServerStream objects, which the client's write
            // path depends on.
            pipeClient = new CommunicationClient(new CommunicationClientConfiguration(pipeReader, pipeWriter, eventReader));

            // The event listener starts before the handshake reply is read, so events sent early
            // are not left waiting in the event pipe.
            Task.Run(() => { pipeClient.ListenAndRaiseEvent(RaiseEvent); });

            // Blocks until the server sends its first reply; any non-error reply counts as a
            // successful start.
            return pipeClient.Read<string>().IsErrorOccured == false;
        }

        /// <summary>
        /// Used to create an instance of the object specified by constructorInfo and the specified arguments
        /// </summary>
        /// <param name="ctor">Constructor of the remote type.</param>
        /// <param name="arguments">The parameters to be passed to the object being created.</param>
        /// <returns></returns>
        public object CreateInstance(ConstructorInfo ctor, params object[] arguments)
        {
            // All later steps use ctor.DeclaringType as the remote type, so a null constructor is
            // rejected before anything is sent.
            if (ctor == null)
            {
                throw new ArgumentNullException("ctor", "Constructor must not be null.");
            }

            IEnumerable<Tuple<Type, object>>? argTypeAndObject = null;

            using (MemoryStream memoryStream = new MemoryStream())
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Constructor Reading Operation - Write 0  
                // Remote Type Name - Write Type Name
                // No of arguments - Write No of args
                // Arguments - Write the arguments (Pairs of Type, Value)

                ParameterInfo[] parameters = ctor.GetParameters();
                // The values are matched to the parameters by position, so a count mismatch is
                // rejected before anything is sent.
                if (arguments.Length != parameters.Length)
                {
                    throw new ArgumentException("Invalid constructor.");
                }

                // The message is opcode 0, the declaring type, a count byte, and then a type
                // followed by a value for each argument.
                binaryWriter.Write((byte)0x00);
                SerializeData(binaryWriter, typeof(Type), ctor.DeclaringType);
                binaryWriter.Write((byte)parameters.Length);
                // A non-null argument is sent with its runtime type and a null one with the
                // declared parameter type; for example, passing a string to an object parameter
                // sends String.
                argTypeAndObject = parameters.Zip(arguments, (param, arg) => new Tuple<Type, object>(arg?.GetType() ?? param.ParameterType, arg!));
                foreach (Tuple<Type, object> data in argTypeAndObject)
                {
                    SerializeData(binaryWriter,typeof(Type), data.Item1);
                    SerializeData(binaryWriter, data.Item1, data.Item2);
                }

                // The buffer always holds at least the opcode byte, so the message is sent.
                byte[] buffer = InterProcessCommunicationUtility.Utility.ReadMemoryStreamIntoBuffer(memoryStream);
                if (buffer.Length != 0)
                    pipeClient!.Write(buffer, buffer.Length);
            }

            // This reply must be read before any other request, because replies are matched to
            // requests only by order.
            InterProcessCommunicationUtility.Response<string> operationResponse = pipeClient!.Read<string>();
            if (operationResponse.IsErrorOccured == false)
            {
                // Attempts to construct object on client side 
                object[] arrangeArgumentsForConstruction = (new[] { this }).Concat(argTypeAndObject.Select(arg => arg.Item2)).ToArray();

                // Takes the first mapping entry whose remote type is the constructor's declaring
                // type.
                KeyValuePair<Type, Type> firstMatch = remoteTypeToProxyTypeMapping.FirstOrDefault(item => item.Key == ctor.DeclaringType!);

                Type remoteType = firstMatch.Key;
                Type localProxyType = firstMatch.Value;

                // The proxy constructor must accept this manager first, then parameters matching
                // the argument types sent to the server.
                ConstructorInfo? ctorOfProxy = InterProcessCommunicationUtility.Utility.FindMatchingConstructor(localProxyType, (new[] { typeof(ProxyRemoteCommunicationManager) }).Concat(argTypeAndObject.Select(arg => arg.Item1)).ToArray());
                if (ctorOfProxy == null)
                {
                    throw new InvalidOperationException("No corresponding constructor found in " + localProxyType.AssemblyQualifiedName + " that matches the provided arguments.");
                }

                // The proxy receives this manager and the same argument values as the remote
                // object, in the same order.
                object proxyObject = ctorOfProxy.Invoke(arrangeArgumentsForConstruction);
                // The check keeps the map limited to the remote types given to the constructor.
                if (remoteTypeToProxyObjectMapping.ContainsKey(remoteType))
                {
                    remoteTypeToProxyObjectMapping[remoteType] = proxyObject;
                }
                return proxyObject;
            }

            // The server's failure is rethrown here as the exception carried in its reply.
            throw operationResponse.Exception!;
        }

        /// <summary>
        /// Used to invoke function of the object specified by proxy with provided methodName and the specified arguments
        /// </summary>
        /// <typeparam name="T">Return type</typeparam>
        /// <param name="proxyType">Local proxy type from which method should be invoked</param>
        /// <param name="methodName">Method name to be invoked</param>
        /// <param name="args">The parameters of the method as tuple(type,value) </param>
        /// <returns></returns>
        public T RemoteInvoke<T>(Type proxyType, string methodName, params Tuple<Type, object>[] args)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Remote Method Invoking - Write 1
                // Remote Type Name - Write Type Name
                // Method name - Write Method name
                // No of arguments - Write No of args
                // Arguments - Write the arguments (Pair of Type, Value)

                Type? remoteType = GetRemoteTypeByProxyType(proxyType);
                // A proxy type that is not a value in the mapping cannot be sent, so the call
                // fails before anything is written.
                if (remoteType == null)
                {
                    throw new InvalidOperationException("Remote Type not found");
                }

                // The message is opcode 1, the remote type, the method name as a string, a count
                // byte, and then a type followed by a value for each argument.
                binaryWriter.Write((byte)0x01);
                SerializeData(binaryWriter,typeof(Type),remoteType);
                SerializeData(binaryWriter, methodName.GetType(), methodName);
                // The count goes out as a single byte, the same as in CreateInstance.
                binaryWriter.Write((byte)args.Length);

                for (int i = 0; i < args.Length; i++)
                {
                    var arg = args[i];
                    SerializeData(binaryWriter,typeof(Type),arg.Item1);
                    SerializeData(binaryWriter, arg.Item1, arg.Item2);
                }
                byte[] buffer = InterProcessCommunicationUtility.Utility.ReadMemoryStreamIntoBuffer(memoryStream);

                if (buffer.Length != 0)
                    pipeClient!.Write(buffer, buffer.Length);
            }

            // The reply has to deserialize as Response<T>, so T must match what the server returns
            // for this method.
            InterProcessCommunicationUtility.Response<T> operationResponse = pipeClient!.Read<T>();
            if (operationResponse.IsErrorOccured == false)
            {
                return operationResponse.ResponseData!;
            }
            throw operationResponse.Exception!;
        }

        /// <summary>
        /// Used to end remote communication service and remote process
        /// </summary>
        public void EndService()
        {
            // Failures from killing the process or closing the pipes are logged and not rethrown,
            // so calling this always returns.
            try
            {
                Dispose();
                Log.LogDebug("Process terminated successfully.");
            }
            catch (ArgumentException ex)
            {
                Log.LogDebug("Process with the specified ID not found.");
            }
            catch (Exception ex)
            {
                Log.LogDebug("An error occurred: " + ex.Message);
            }
        }

        #region Private Methods

        /// <summary>
        /// Returns the first remote type mapped to the given proxy type, or null if there is none.
        /// </summary>
        private Type? GetRemoteTypeByProxyType(Type proxyType)
        {
            foreach (var mapping in remoteTypeToProxyTypeMapping)
            {
                if (mapping.Value == proxyType)
                    return mapping.Key;
            }
            return null;
        }

        /// <summary>
        /// Invoked on the client's listener thread for each event message.
        /// </summary>
        private void RaiseEvent(Type remoteType, string eventName, Tuple<Type, object>[] argTypeValuePairs)
        {
            // Events for remote types outside the mapping are ignored.
            if (remoteTypeToProxyObjectMapping.ContainsKey(remoteType))
            {
                // A null entry, meaning no proxy has been created yet, also fails this test and
                // ends in the exception below.
                if (remoteTypeToProxyObjectMapping[remoteType] is InterProcessCommunicationUtility.IEventNotificationReceiver proxyObject)
                {
                    // Only the values are passed to the proxy; the declared types read from the
                    // message are dropped.
                    object[] arguments = argTypeValuePairs.Select(argDetail => argDetail.Item2).ToArray();
                    proxyObject.RaiseEvent(eventName, arguments);
                }
                else
                {
                    // This exception reaches the listener's catch, where it is logged, and the
                    // loop goes on.
                    throw new InvalidOperationException(remoteTypeToProxyTypeMapping[remoteType].Name + $" must implement the {nameof(InterProcessCommunicationUtility.IEventNotificationReceiver)} interface if wants to recieve notifications of remote events");
                }
            }
        }

        #endregion Private Methods

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The server process is killed before the pipes are closed, and closing the pipes
            // makes the client stop its event loop.
            serverProcess?.Kill();
            serverProcess?.Dispose();
            serverProcess = null;
            pipeClient?.Dispose();
        }

        #endregion IDisposable
    }
}
