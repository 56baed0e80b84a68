/*
 * Runs a request loop on a background task that reads length-prefixed messages from the configured
 * reader stream. The leading operation byte of each message chooses between creating an instance
 * of a requested type and invoking a method on that stored instance, and each outcome is answered
 * with a length-prefixed response on the writer stream. Instances are kept in a concurrent
 * dictionary keyed by type, so a later creation request for the same type reuses the existing
 * object. Events raised through EventNotificationSender are serialized and written the same way to
 * a separate event stream. Exceptions thrown while handling a request are turned into error
 * responses, and end of stream stops the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using InterProcessCommunicationUtility;

namespace InterProcessCommunicationServerApp
{
    class CommunicationServer : IDisposable
    {
        /// <summary>
        /// Holds at most one instance per type. InvokeMethod looks up its target here by the
        /// requested type, so a method call fails until a creation request for that type has
        /// succeeded.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> remoteTypeToRemoteObject = new ConcurrentDictionary<Type, object>();
        private readonly CommunicationServerConfiguration communicationServerConfiguration;

        public CommunicationServer(CommunicationServerConfiguration communicationServerConfiguration)
        {
            this.communicationServerConfiguration = communicationServerConfiguration;
            // From this point, any RemoteEvent raised is serialized onto EventWriter, including
            // events from instances the read loop creates later.
            EventNotificationSender.RemoteEvent += RaiseClientSideEvent;

            // Read loops until end of stream, so it runs on a thread-pool task and lets the
            // constructor return. The startup response below is written while the loop is already
            // reading.
            Task.Run(() => Read());

            Response<string> response = new Response<string>
            {
                ResponseData = "Server is started successfully"
            };

            SendResponse(response, this.communicationServerConfiguration.Writer);
        }

        public void Read()
        {
            while (true)
            {
                try
                {
                    int dataSize;
                    // Each message is a 4-byte Int32 length followed by that many payload bytes.
                    // This is the same framing SendResponse and RaiseClientSideEvent write with
                    // BitConverter.GetBytes, so a 20-byte payload arrives as four length bytes
                    // holding 20, then 20 bytes.
                    byte[] data = new byte[4];
                    // ReadExactly throws EndOfStreamException if the stream ends before the bytes
                    // arrive. The catch below takes that as the client having closed its end.
                    communicationServerConfiguration.Reader.ReadExactly(data, 0, data.Length);
                    using (MemoryStream ms = new MemoryStream(data))
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        dataSize = br.ReadInt32();
                    }

                    byte[] buffer = new byte[dataSize];
                    communicationServerConfiguration.Reader.ReadExactly(buffer, 0, buffer.Length);
                    using (MemoryStream ms = new MemoryStream(buffer))
                    using (BinaryReader binaryReader = new BinaryReader(ms))
                    {
                        // Payload layout is one OperationType byte, then for creation a
                        // PayloadType byte with the serialized Type, then the arguments in the
                        // form Utility.ReadArguments expects.
                        OperationType operation = (OperationType)binaryReader.ReadByte();
                        if (operation is OperationType.CreateInstance)
                        {
                            Type? remoteType = BinaryDeserializer.DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte()) as Type;
                            if (remoteType == null)
                            {
                                throw new InvalidOperationException("Invalid Operation");
                            }

                            // Each tuple pairs a declared argument type with its value: the types
                            // select the constructor and the values are passed to it.
                            Tuple<Type, object?>[] arguments = Utility.ReadArguments(binaryReader);
                            // A second request for a type already present only gets an "already
                            // created" message, even if its arguments differ; no new object is
                            // constructed.
                            if (!remoteTypeToRemoteObject.ContainsKey(remoteType))
                            {
                                object remoteObject = Utility.FindMatchingConstructor(remoteType, arguments.Select(argumentTypeWithValue => argumentTypeWithValue.Item1).ToArray())
                                    .Invoke(arguments.Select(argumentTypeWithValue => argumentTypeWithValue.Item2).ToArray());

                                // TryAdd returns false if the key was added after the ContainsKey
                                // check. That case is answered with an error response, and the
                                // newly built object is not stored.
                                if (remoteTypeToRemoteObject.TryAdd(remoteType, remoteObject))
                                {
                                    Response<string> response = new Response<string>
                                    {
                                        ResponseData = $"Object is successfully created for type : {remoteType.AssemblyQualifiedName}"
                                    };

                                    SendResponse(response, communicationServerConfiguration.Writer);
                                }
                                else
                                {
                                    Response<string> response = new Response<string>
                                    {
                                        Exception = new RemoteException($"RemoteInstance is not added to the ConcurrentDictionary", string.Empty)
                                    };

                                    SendResponse(response, communicationServerConfiguration.Writer);
                                }
                            }
                            else
                            {
                                Response<string> response = new Response<string>
                                {
                                    ResponseData = $"Object is already created for type : {remoteType.AssemblyQualifiedName}"
                                };

                                SendResponse(response, communicationServerConfiguration.Writer);
                            }
                        }
                        else if (operation is OperationType.InvokeMethod)
                        {
                            // InvokeMethod catches its own exceptions and writes its own response,
                            // so method failures do not reach the catch blocks below.
                            InvokeMethod(binaryReader, communicationServerConfiguration.Writer);
                        }
                        else
                        {
                            throw new InvalidOperationException("Invalid Operation");
                        }
                    }
                }
                catch (EndOfStreamException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    Response<string> response = new Response<string>();

                    // Reflection Invoke wraps a constructor's own exception in
                    // TargetInvocationException. Unwrapping it sends the client the constructor's
                    // message and stack trace instead of the wrapper's.
                    if (ex is TargetInvocationException && ex.InnerException != null)
                    {
                        response.Exception = new RemoteException(ex.InnerException.Message, ex.InnerException.StackTrace);
                    }
                    else
                    {
                        response.Exception = new RemoteException(ex.Message, ex.StackTrace);
                    }

                    SendResponse(response, communicationServerConfiguration.Writer);
                }
            }
        }

        /// <summary>
        /// Writes IsErrorOccured as a leading bool ahead of the serialized response, so the reader
        /// can see failure before deserializing the rest. The result is framed as a 4-byte length
        /// plus payload.
        /// </summary>
        public void SendResponse<T>(Response<T> response, Stream dataWriter)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(response.IsErrorOccured);
                BinarySerializer.SerializeData(bw, response.GetType(), response);

                // Serializing into memory first makes the length known before anything is written
                // to the pipe.
                byte[] data = Utility.ReadMemoryStreamIntoBuffer(ms);
                byte[] size = BitConverter.GetBytes(data.Length);
                dataWriter.Write(size, 0, size.Length);
                dataWriter.Write(data, 0, data.Length);
            }

            // WaitForPipeDrain is only available on Windows. There it blocks until the client has
            // read the bytes, so the call returns only after delivery.
            if (OperatingSystem.IsWindows() && dataWriter is AnonymousPipeClientStream pipe)
            {
                pipe.WaitForPipeDrain();
            }
        }

        /// <summary>
        /// Payload is the event name, the serialized Type, a one-byte argument count, then each
        /// argument's type followed by its value serialized as that type. It is framed like a
        /// response but written to EventWriter, on whatever thread raised the event.
        /// </summary>
        public void RaiseClientSideEvent(string eventName, Type type, Tuple<Type, object>[] args)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(memoryStream))
            {
                bw.Write(eventName);
                BinarySerializer.SerializeData(bw, typeof(Type), type);

                bw.Write((byte)args.Length);
                foreach (var arg in args)
                {
                    //1. Serialize type of the argument
                    BinarySerializer.SerializeData(bw, typeof(Type), arg.Item1);
                    //2. Serialize argument
                    BinarySerializer.SerializeData(bw, arg.Item1, arg.Item2);
                }

                byte[] messageBuffer = Utility.ReadMemoryStreamIntoBuffer(memoryStream);
                byte[] dataSize = BitConverter.GetBytes(messageBuffer.Length);
                communicationServerConfiguration.EventWriter.Write(dataSize, 0, dataSize.Length);
                communicationServerConfiguration.EventWriter.Write(messageBuffer, 0, messageBuffer.Length);
            }

            if (OperatingSystem.IsWindows() && communicationServerConfiguration.EventWriter is AnonymousPipeClientStream pipe)
            {
                pipe.WaitForPipeDrain();
            }
        }

        /// <summary>
        /// Expects a PayloadType byte with the target Type, a PayloadType byte with the method
        /// name, then the arguments. The method is chosen by name and argument types on the stored
        /// instance of that type.
        /// </summary>
        private void InvokeMethod(BinaryReader binaryReader, Stream dataWriter)
        {
            try
            {
                object? remoteTypeObject = BinaryDeserializer.DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
                object? methodNameObject = BinaryDeserializer.DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
                if (remoteTypeObject is Type remoteType && methodNameObject is string methodName)
                {
                    Tuple<Type, object?>[] arguments = Utility.ReadArguments(binaryReader);
                    if (remoteTypeToRemoteObject.TryGetValue(remoteType, out var remoteObject))
                    {
                        MethodInfo? remoteMethod = Utility.FindMatchingMethod(remoteType, methodName, arguments.Select(argumentTypeWithValue => argumentTypeWithValue.Item1).ToArray());
                        if (remoteMethod != null)
                        {
                            // Void methods have nothing to return, so the client receives
                            // Response<bool> with true as confirmation.
                            if (remoteMethod.ReturnType == typeof(void))
                            {
                                remoteMethod.Invoke(remoteObject, arguments.Select(argumentTypeWithValue => argumentTypeWithValue.Item2).ToArray());
                                SendResponse(new Response<bool>()
                                {
                                    ResponseData = true,
                                }, dataWriter);
                            }
                            else
                            {
                                object? result = remoteMethod.Invoke(remoteObject, arguments.Select(argumentTypeWithValue => argumentTypeWithValue.Item2).ToArray());

                                // Response<T> must be closed over the method's declared return
                                // type, so both the response and SendResponse<T> are built by
                                // reflection. For example, a method returning int sends
                                // Response<int> with ResponseData set to the boxed result.
                                Type[] gtype = { remoteMethod.ReturnType };
                                object? invocationResult = Activator.CreateInstance(typeof(Response<>).MakeGenericType(gtype));
                                invocationResult.GetType().GetProperty("ResponseData", BindingFlags.Instance | BindingFlags.Public).SetValue(invocationResult, result);
                                typeof(CommunicationServer).GetMethod("SendResponse").MakeGenericMethod(remoteMethod.ReturnType).Invoke(this, new object[] { invocationResult, dataWriter });
                            }
                        }
                        else
                        {
                            throw new InvalidOperationException("No such method exist in this type: " + remoteType.AssemblyQualifiedName);
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Remote instance is not created");
                    }
                }
                else
                {
                    // Also reached when the type or method-name payload deserializes to something
                    // other than a Type or a string.
                    throw new InvalidOperationException("Remote instance is not created");
                }
            }
            catch (Exception ex)
            {
                // Unwraps exceptions the same way Read does. Answering here keeps a failed call
                // from ending the read loop.
                Response<string> response = new Response<string>();

                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    response.Exception = new RemoteException(ex.InnerException.Message, ex.InnerException.StackTrace);
                }
                else
                {
                    response.Exception = new RemoteException(ex.Message, ex.StackTrace);
                }

                SendResponse(response, dataWriter);
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribing before the configuration is disposed keeps events raised while instances
        /// are being disposed from being written to a closed EventWriter.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose managed state (managed objects)
            EventNotificationSender.RemoteEvent -= RaiseClientSideEvent;
            communicationServerConfiguration?.Dispose();
            foreach (var remoteObject in remoteTypeToRemoteObject.Values)
            {
                if (remoteObject is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
