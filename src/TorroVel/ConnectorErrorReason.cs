/*
 * Reasons a connector request can fail: connection, serialization, deserialization or HTTP status.
 */
namespace TorroVel
{
  public enum ConnectorErrorReason
  {
    ConnectionLost,
    ConnectionNotFound,
    SerializationError,
    DeserializationError,
    InvalidHTTPStatusCode
  } ;
}
