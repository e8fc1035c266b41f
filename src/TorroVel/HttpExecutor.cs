/*
 * Sends a URL, a byte body and headers, and returns an HttpResponse.
 */
using System.Collections.Generic;

namespace TorroVel
{
  public interface HttpExecutor
  {
    HttpResponse Request(string url, byte[] body, Dictionary<string, string> headers);
  }
}
