/*
 * The scene "Castle": the room binding, its dusty and furnished looks, its two items with their default and upgrade
 * hierarchies and camera points, the cauldron's fire, the wizard with his cheer, and the map camera (held in a canned
 * sequence until the intro hands it over). And "AudioScene_Mobile": the Wingrove root.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace GameScenes
{
	public static class CastleScene
	{
		public static void Build()
		{
			GameObject room = Kit.Go("CastleRoom", null, false).Claim("Link_CastleRoom");
			Kit.Go("Dusty", room.transform, false).Claim("Link_CastleDusty");
			Kit.Go("Furnished", room.transform, false).Claim("Link_CastleFurnished").SetActive(false);
			Item(room.transform, "Table", new Vector3(-3, 0, 0));
			Item(room.transform, "Cauldron", new Vector3(3, 0, 0));
			Kit.Go("Fire", room.transform.Find("Cauldron"), false).Claim("Link_CauldronFire").SetActive(false);

			Wizard wizard = Kit.Add<Wizard>("Wizard", room.transform, false);
			wizard.gameObject.AddComponent<BoxCollider>();
			Kit.Clips(wizard.gameObject.Claim("Link_Wizard"), 1f, "Cheer");
			wizard.Set("m_speechBubbleNode", Kit.Go("SpeechBubbleNode", wizard.transform, false).transform);

			// The repair task's cut-scene: the wizard walks over to the mended table.
			TimelineAsset walk = ScriptableObject.CreateInstance<TimelineAsset>();
			LerpMoveObjectAsset move = (LerpMoveObjectAsset)walk.CreateTrack<PlayableTrack>("Walk").CreateClip<LerpMoveObjectAsset>().asset;
			move.ObjectToMove.exposedName = "wizard";
			move.LerpMoveTo.exposedName = "spot";
			PlayableDirector director = Kit.Add<PlayableDirector>("WizardWalk", room.transform, false);
			director.playOnAwake = false;
			director.playableAsset = walk;
			director.SetReferenceValue("wizard", wizard.gameObject);
			director.SetReferenceValue("spot", room.transform.Find("Table/WizardSpot"));
			director.gameObject.Claim("Link_WizardWalk");

			GameObject target = Kit.Go("CameraTarget", null, false);
			target.AddComponent<CameraTarget>();
			Camera cam = Kit.Add<Camera>("MapCamera", null, false);
			cam.tag = "MainCamera";
			cam.gameObject.AddComponent<PhysicsRaycaster>();
			CameraZoom zoom = cam.gameObject.AddComponent<CameraZoom>();
			CameraFollowTarget follow = cam.gameObject.AddComponent<CameraFollowTarget>().Set("_zoom", zoom);
			cam.gameObject.AddComponent<MapCamera>().Set("_camTarget", target.GetComponent<CameraTarget>()).Set("_zoom", zoom).Set("_followTarget", follow).IsPlayingCannedSequence = true;
		}

		static void Item(Transform room, string name, Vector3 position)
		{
			GameObject item = Kit.Go(name, room, false).Claim("Link_" + name);
			item.transform.position = position;
			Kit.Go("TaskView", item.transform, false).transform.localPosition = new Vector3(0, 2, -6);
			Kit.Go("UpgradeUIView", item.transform, false).transform.localPosition = new Vector3(0, 2, -5);
			Kit.Go("UpgradeFX", item.transform, false);
			Kit.Go("WizardSpot", item.transform, false).transform.localPosition = new Vector3(1.5f, 0, 0);
			Kit.Add<MeshRenderer>(name + "Default", item.transform, false).gameObject.Claim("Link_" + name + "Default");
			for (int i = 1; i <= 2; i++)
			{
				GameObject upgrade = Kit.Add<MeshRenderer>(name + "Upgrade" + i, item.transform, false).gameObject.Claim("Link_" + name + "Upgrade" + i);
				upgrade.SetActive(false);
			}
		}

		public static void BuildAudio()
		{
			new GameObject("WingroveRoot").AddComponent<WingroveAudio.WingroveRoot>();
		}
	}
}
