/*
 * Exception type for command failures. It is built either from a plain message inside this
 * assembly or from an I18N string key with an inner exception. CommandBase catches it in Execute
 * and Undo and does not rethrow it.
 */
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommandFramework;

[Serializable]
public class CommandException : BelridorException
{
    internal CommandException(string message) : base(message) { }
    
    public CommandException(I18NStringKey stringKey, Exception innerException) : base(stringKey, innerException) { }
    
    /// <summary>
    /// Deserialize ctor
    /// </summary>
    [Obsolete]
    protected CommandException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
