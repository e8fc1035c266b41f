/*
 * Signs the player in by device and keeps the player record in persistence. A stored record with a
 * nonzero userId goes straight to Login. Otherwise CleanPlayerLogin tries a device login, falls
 * back to auto-registration, and stores whichever user comes back before logging in. Login stamps
 * the device id on the stored player and queues a login request. An "unknown username" server
 * error wipes the record and restarts these steps, so the player is created again.
 */
using UnityEngine;
using System;

using TorroVel;

namespace Bradenex {
	public class UserMethods : Methods {

		private static RequestReceiver<SessionUser> rd;
		private const string PersistencePlayer = "player"; // Player setup key

		public static SessionUser Player {
			get {
				return Persistence.Get<SessionUser>(PersistencePlayer);
			}
		}

		public static bool LoggedIn {
			get {
				// True only when the executor has both a user id and a session, which
				// BradenexGameObject.OnLogin sets from the login reply.
				return QueueExecutor != null && QueueExecutor.UserId != 0 && QueueExecutor.Session != null;
			}
		}

		public static void Init()
		{
			ExecuteLoginSteps();
		}

		private static void ExecuteLoginSteps()
		{
			SessionUser player = Persistence.Get<SessionUser>(PersistencePlayer);
			if(player == null)
			{ // Create player
				player = new SessionUser();
				Persistence.Put(PersistencePlayer, player);
			}

			if(player.userId == 0)
			{ // Clean login
				CleanPlayerLogin();
			}else{ // Execute login
				Login();
			}	
		}

		private static void CleanPlayerLogin()
		{
			// The same user object, carrying only the device id, is sent to both device login and
			// auto-registration.
			SessionUser user = AddPlayerDeviceId(new SessionUser());
			QueueExecutor.QueueRequest(new RequestDeviceLogin()
			{
					user = user,
					advertisingId = GetIOSAdvertisingId()
				}, (deviceLoginUser, error) => {
					if(error == null)
					{
						Persistence.Put(PersistencePlayer, deviceLoginUser);
						Login();
					}else{
						// Any device-login error leads to auto-registration; if that also fails,
						// nothing here tries again.
						QueueExecutor.QueueRequest(new RequestAutoRegister()
						{
							applicationSpecific = false, 
							user = user
						}, (autoregisterUser, autoregisterError) => {
							if(autoregisterError == null)
							{
								Persistence.Put(PersistencePlayer, autoregisterUser);
								Login();
							}
						});	
					}

				});
		}

		private static void Login()
		{
			AddPlayerDeviceId(Player);
			// The receiver is created once and reused by every Login call. It reacts only to
			// errors; a successful login is handled by the RequestLogin listener in
			// BradenexGameObject.
			if(rd == null)
			{
				rd = new RequestReceiver<SessionUser>((fetchedDeviceUser, error) => {
					// Only this exact server message resets the player; other errors leave the
					// stored record in place.
					if(error != null && error is ServerError && "unknown username".Equals(((ServerError) error).ServerMessage))
					{
						Persistence.Put(PersistencePlayer, new SessionUser());
						ExecuteLoginSteps();
					}
				});
			}
			QueueExecutor.QueueRequest(new RequestLogin() {
				user = Player,
				advertisingId = GetIOSAdvertisingId()
			}, rd);
		}

		private static string GetIOSAdvertisingId()
		{
			return BradenexUtils.GetAdvertisingIdentifier();
		}

		private static SessionUser AddPlayerDeviceId(SessionUser user)
		{
			user.deviceId = BradenexUtils.GetDeviceId ();
			return user;
		}
	}
}
