/*
 * Helpers for reflective calls and stream handling. They find a method or constructor whose
 * parameters accept given argument types, read a tagged argument list from a binary stream, and
 * copy a memory stream into an array. Method lookup collects public virtual methods not declared
 * by object and groups them by name. It then takes the first overload whose parameter count
 * matches and whose parameter types each accept the argument type at the same position.
 */
using System.Reflection;

namespace InterProcessCommunicationUtility
{
    public static class Utility
    {
        /// <summary>
        /// Chunk size for ReadMemoryStreamIntoBuffer; a 25-byte stream is read as 10, 10 and 5
        /// bytes.
        /// </summary>
        private const int pageSize = 10;
        public static readonly string InterprocessCommunicationVarName = "INTERPROCESS_COMMUNICATION_DATA";
        /// <summary>
        /// Size in bytes of an int length prefix, which is 4.
        /// </summary>
        public const int NextPayloadLengthBufferSize = sizeof(int);

        public static MethodInfo FindMatchingMethod(Type type, string methodName, Type[] argTypes)
        {
            MethodInfo method = FindMethodWithMatchingSignature
            (
                CreateMethodShapeDictionary(GetVirtualMethods(type)),
                methodName,
                argTypes
            );

            // A missing name and a name with no fitting overload both end here.
            if (method == null) throw new InvalidOperationException($"No such method exist in this type: {type.AssemblyQualifiedName}");

            return method;
        }

        public static byte[] ReadMemoryStreamIntoBuffer(MemoryStream ms)
        {
            List<byte> responseData = new List<byte>();

            byte[] buffer = new byte[pageSize];

            // Rewinding first copies the whole stream, whatever position the last write left.
            ms.Position = 0;

            int bytesRead;

            while ((bytesRead = ms.Read(buffer, 0, buffer.Length)) > 0)
            {
                responseData.AddRange(buffer.Take(bytesRead));
            }

            return responseData.ToArray();
        }

        /// <summary>
        /// Picks the first public constructor, in GetConstructors order, whose count matches and
        /// whose parameters each accept the given type, which is not necessarily the closest fit.
        /// For example, a (object, string) constructor accepts [int, string] because object is
        /// assignable from int.
        /// </summary>
        public static ConstructorInfo FindMatchingConstructor(Type type, Type[] paramTypes) => type
            .GetConstructors()
            .Select(item => new { ctor = item, @params = item.GetParameters() })
            .FirstOrDefault(ctorInfo => ctorInfo.@params.Length == paramTypes.Length &&
                                        ctorInfo.@params
                                        .Select(param => param.ParameterType)
                                        .Zip(paramTypes, (a, b) => a.IsAssignableFrom(b))
                                        .All(result => result)
            )?.ctor ?? throw new ArgumentException("Constructor not found.");


        public static Tuple<Type, object>[] ReadArguments(BinaryReader binaryReader)
        {
            // The count is one byte, so at most 255 arguments. Each argument is two tagged
            // payloads, its type first and then its value.
            var lengthOfArgs = binaryReader.ReadByte();

            var argTypes = new Tuple<Type, object>[lengthOfArgs];

            for (int i = 0; i < lengthOfArgs; i++)
            {
                // The cast throws if the first payload decodes to something other than a Type or
                // null.
                Type argType = (Type)BinaryDeserializer.DeserializeData(
                                        binaryReader,
                                        (PayloadType)binaryReader.ReadByte()
                );

                object argValue = BinaryDeserializer.DeserializeData(
                                        binaryReader,
                                        (PayloadType)binaryReader.ReadByte()
                );

                argTypes[i] = Tuple.Create(argType, argValue);
            }

            return argTypes;
        }

        /// <summary>
        /// Only virtual methods qualify, such as overrides and implicit interface implementations,
        /// so ordinary non-virtual public methods are never found.
        /// </summary>
        private static MethodInfo[] GetVirtualMethods(Type type) => type
            .GetMethods()
            .Where(method => method.IsVirtual && method.DeclaringType != typeof(object))
            .ToArray();

        /// <summary>
        /// Overloads share one entry keyed by name, each paired with its parameter types.
        /// </summary>
        private static Dictionary<string, (MethodInfo, Type[])[]> CreateMethodShapeDictionary(MethodInfo[] virtualMethods) => virtualMethods
            .GroupBy(method => method.Name)
            .ToDictionary
            (
                group => group.Key,
                group => group.Select
                (
                    method => (method, method.GetParameters().Select
                    (
                        param => param.ParameterType
                    ).ToArray())
                ).ToArray()
            );

        private static MethodInfo? FindMethodWithMatchingSignature(
            Dictionary<string, (MethodInfo method, Type[] parameterTypes)[]> methodShape,
            string methodName,
            Type[] argTypes)
        {
            MethodInfo? matchingMethod = null;

            if (!methodShape.TryGetValue(methodName, out var methods)) return matchingMethod;

            // When no overload fits, FirstOrDefault yields a default tuple whose method is null,
            // so the caller receives null.
            matchingMethod = methods.FirstOrDefault(signature =>
                signature.parameterTypes.Length == argTypes.Length &&
                signature.parameterTypes
                    .Zip(argTypes, (a, b) => a.IsAssignableFrom(b))
                    .All(a => a)
            ).method;

            return matchingMethod;
        }
    }
}
