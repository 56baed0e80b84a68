/*
 * Transport a gateway connection uses: TCP, TLS, RabbitMQ, MQTT, HTTP or HTTPS.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation
{
    public enum ConnectionType
    {
        Unknown,
        TCP,
        TLS,
        RabbitMQ,
        MQTT,
        HTTP,
        HTTPS
    }
}
