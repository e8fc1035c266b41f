/*
 * Read-only HTTP result: completion and error flags, error message, status code and body bytes.
 */
namespace TorroVel
{
  public interface HttpResponse
  {
    bool Done { get; }
    bool Error { get; }
    string ErrorMessage { get; }
    int Status { get; }
    byte[] Body { get; }
  }
}
