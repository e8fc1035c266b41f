/*
 * Carries the outcome of a profile image request: a status, a cache key, the loaded texture and an
 * error message. Whoever fills the result sets all of these.
 */
using UnityEngine;

namespace TorroVel
{
  public class UserImageGetResult
  {
    public enum ResultStatus
    {
      /** The profile image changed and the image was loaded into ::profileImage */
      FOUND,
      /** The version being requested was not in the cache nor on Facebook */
      NOT_FOUND,
      /** The version being requested was already in the cache and no image was loaded into ::profileImage */
      NOT_MODIFIED,
      /* There was an error while retrieving the profile image */
      ERROR
    };

    public UserImageGetResult()
    {
    }

    /// <summary>
    /// The enum notes tie a loaded ProfileImage to FOUND, while with NOT_MODIFIED no image is
    /// loaded.
    /// </summary>
    public ResultStatus Status
    {
      get;
      set;
    }

    public string CacheKey
    {
      get;
      set;
    }

    public Texture2D ProfileImage
    {
      get;
      set;
    }

    public string ErrorMessage
    {
      get;
      set;
    }
  }
}
