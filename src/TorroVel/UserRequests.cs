/*
 * Login, registration and user-update requests; most carry a SessionUser and return a SessionUser.
 * The requests that create or restore a session set requiresLogin=false, and the user and username
 * updates are persisted. The read requests take lists of string ids and return a UserList or a
 * single User.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel {
	[API("user/autoRegister", description="Auto registers a new user.", requiresLogin=false)]
	public class RequestAutoRegister : Request<SessionUser> {
		public SessionUser user { get; set; }
		/// <summary>
		/// These two flags go alongside the user sent for auto registration.
		/// </summary>
		public bool applicationSpecific { get; set; }
		public bool userTransfer { get; set; }
	}

	[API("user/device", description="Checks if the user have registered a device that we can use.", requiresLogin=false)]
	public class RequestDeviceLogin : Request<SessionUser> {
		public SessionUser user { get; set; }
		/// <summary>
		/// Device, password, Facebook and register logins each send an advertisingId with the user;
		/// auto registration and password reset do not.
		/// </summary>
		public string advertisingId { get; set; }
	}

	[API("user/login",description="Logins the user.",requiresLogin=false)]
	public class RequestLogin : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
	}

	[API("user/loginFacebookUser",description="Logins a facebook user.",requiresLogin=false)]
	public class RequestFacebookLogin : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
	}
	
	[API("user/register",description="Logins a facebook user.",requiresLogin=false)]
	public class RequestRegister : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
	}

	[API("user/resetPassword", description="Resets a users password.", requiresLogin=false)]
	public class RequestResetPassword : Request<SessionUser> {
		public SessionUser user { get; set; }
	}

	/// <summary>
	/// Persisted like the username update, unlike the other user requests in this file.
	/// </summary>
	[API("user/updateUser",description="Updates the user", persisted=true)]
	public class RequestUpdateUser : Request<SessionUser> {
		public SessionUser user { get; set; }
	}

	[API("user/updateUsername", description="Updates the username for a user", persisted=true)]
	public class RequestUpdateUsername : Request<SessionUser> {
		public SessionUser user { get; set; }
	}

	[API("user/registerPushId", description="registers a deviceToken (push id)")]
	public class RequestRegisterPushId : Request<SessionUser> {
		public SessionUser user { get; set; }
	}

	[API("user/readUsers", description="Reads Multiple Users from the server.")]
	public class RequestReadUsers : Request<UserList>{
		public List<string> userIds { get; set; }
	}

	[API("user/readOtherUser", description="Reads one user from the server.")]
	public class RequestReadUser : Request<User>{
		/// <summary>
		/// Takes a list of userIds, like RequestReadUsers, but expects a single User in return.
		/// </summary>
		public List<string> userIds { get; set; }
	}

	[API("user/readUsersByFacebookIds", description = "return all users that match the given facebook ids")]
	public class RequestFacebookUsersById : Request<UserList> {
		public List<string> facebookIds { get; set; }
	}

	/// <summary>
	/// Image upload takes two calls with no fields: this one returns the upload parameters, and
	/// RequestUserImageUploadComplete follows once the upload is done.
	/// </summary>
	[API("user/imageUpload", description = "request upload parameters for a new user image")]
	public class RequestUserImageUpload : Request<UserImageUpload> { }

	[API("user/imageUploadComplete", description = "called when the user image upload is done")]
	public class RequestUserImageUploadComplete : Request<Response> { }

}
