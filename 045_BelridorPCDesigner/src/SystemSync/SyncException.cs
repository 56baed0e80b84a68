/*
 * BelridorException subtype that sync code throws with a plain message.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.PCDesigner.SystemSync;

public class SyncException(string message) : BelridorException(message);
