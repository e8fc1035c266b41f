/*
 * Request callbacks: a raw body plus Error internally, a typed Response plus Error publicly, and a
 * listener given the request type.
 */
using System;

namespace TorroVel
{
  internal delegate void InternalRequestReceiver(string responseBody, Error error);

  public delegate void RequestReceiver<T>(T response, Error error) where T : Response;

  public delegate void ResponseListener(Type request, Response response);
}
