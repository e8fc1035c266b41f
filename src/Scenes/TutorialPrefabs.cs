// Builds, from the game's own classes, the board tutorial's objects in the mini-game prefab, claimed by the links
// BoardTutorialRunner waits on: the character display (a speech bubble whose tk2d text the tutorial lines go to),
// the "TutorialContinue" button (its label a text by key), the board and UI finger pointers, the camera switcher on
// a rig holding the board camera, and the move mask display with the TutorialMoveMask prefab the tutorial data names.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using static GameScenes.BoardPrefabs;

namespace GameScenes
{
	public static class TutorialPrefabs
	{
		public static void Build(GameObject root, GameObject display, GameObject cam)
		{
			GameObject mask = Prefabs.Create("TutorialMoveMask");
			mask.AddComponent<MeshRenderer>();
			mask.AddComponent<tk2dSprite>();
			Assets.Register(mask.name, mask);

			GameObject rig = Node(display, "CameraRig");
			cam.transform.SetParent(rig.transform, false);
			CameraSwitcher switcher = cam.AddComponent<CameraSwitcher>();
			Kit.Set(switcher, "m_2dCamera", cam.AddComponent<tk2dCamera>());
			Kit.Set(switcher, "m_transformToMove", rig.transform);
			Kit.Set(switcher, "m_zoomSettings", Array.CreateInstance(typeof(CameraSwitcher).GetNestedType("ZoomSetting", BindingFlags.NonPublic), 0));
			Kit.Claim(cam, "Link_CameraSwitcher");

			GameObject tutorials = Node(root, "Tutorials"), characters = Node(tutorials, "CharacterDisplay"), who = Node(characters, "Character");
			GameObject figure = Node(who, "Wizard"), bubble = Node(who, "SpeechBubble"), back = Node(bubble, "Background"), text = Node(bubble, "TutorialText");
			GameObject cont = Node(tutorials, "TutorialContinue"), masks = Node(tutorials, "MoveMask"), maskNode = Node(masks, "Mask");
			Kit.Claim(tutorials, "Link_TutorialsEnabled");
			Character character = who.AddComponent<Character>();
			Kit.Set(character, "m_position", CharacterPositions.PortraitBottom);
			text.AddComponent<MeshRenderer>();
			Kit.Set(character, "m_label", text.AddComponent<tk2dTextMesh>());
			back.AddComponent<MeshRenderer>();
			Kit.Set(character, "m_textBackground", back.AddComponent<tk2dSlicedSprite>());
			Kit.Set(character, "m_characterGameObjectInScene", figure);
			Kit.Set(character, "m_speechBubbleGameObject", bubble);
			Kit.Set(character, "m_locationNode", who.transform);
			cont.AddComponent<tk2dUIItem>();
			cont.AddComponent<BoxCollider>();
			Node(cont, "Label").AddComponent<tk2dTextMesh>().gameObject.AddComponent<tk2dLanguageText>().Set("m_key", "tutorial_continue");
			Kit.Claim(cont, "Link_TutorialContinue");
			cont.SetActive(false); // shown when a line waits for it
			CharacterDisplayController controller = characters.AddComponent<CharacterDisplayController>();
			Kit.Set(controller, "m_characters", new[] { character });
			Kit.Set(controller, "m_continueButton", cont);
			Kit.Claim(characters, "Link_TutorialCharacter");

			Finger(tutorials, "BoardFingerPointer");
			Finger(tutorials, "UIFingerPointer");
			PromptMoveMaskDisplay maskDisplay = masks.AddComponent<PromptMoveMaskDisplay>();
			Kit.Set(maskDisplay, "m_maskTransform", maskNode.transform);
			Kit.Set(maskDisplay, "m_fadeTime", 0.5f);
		}

		// A pointer in front of the board (z -1): while it prompts, its collider takes the touch and its drag
		// calculator reports the drag.
		static void Finger(GameObject parent, string name)
		{
			GameObject go = Node(parent, name);
			Transform[] tips = Array.ConvertAll(new[] { "UP", "DOWN", "LEFT", "RIGHT", "Highlight" }, n => Node(go, n).transform);
			go.transform.localPosition = new Vector3(0f, 0f, -1f);
			tk2dUIItem item = go.AddComponent<tk2dUIItem>();
			go.AddComponent<BoxCollider>();
			DragCalculator drag = go.AddComponent<DragCalculator>();
			Kit.Set(drag, "m_uiItem", item);
			FingerPointer finger = go.AddComponent<FingerPointer>();
			string[] fields = { "m_fingerTipTransform_UP", "m_fingerTipTransform_DOWN", "m_fingerTipTransform_LEFT", "m_fingerTipTransform_RIGHT", "m_standardHighlightAnimationTransform" };
			for (int i = 0; i < fields.Length; i++)
				Kit.Set(finger, fields[i], tips[i]);
			Kit.Set(finger, "m_dragCalculator", drag);
			Kit.Set(finger, "m_uiItem", item);
			Kit.Set(finger, "m_threshold", 0.1f);
			Kit.Claim(go, "Link_" + name);
		}
	}
}
