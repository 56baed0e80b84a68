/*
 * Message body that pairs a command type with its parameters; a null command type is left out when
 * written with the shared serializer settings.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class Body
    {
        public Body(CommandType? commandType, IParameters parameters)
        {
            CommandType = commandType;
            Parameters = parameters;
        }

        public CommandType? CommandType { get; set; }

        public IParameters Parameters { get; set; }
    }
}
