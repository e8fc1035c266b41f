// Stand-in for UnityEngine's Camera (and CameraClearFlags): no drawing; it maps screen, viewport and world
// points through its transform, orthographic (the default here) or perspective, on the fixed Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Camera does no rendering and keeps its settings as plain values. Its screen and pixel sizes
	/// come from the fixed Screen size or the target texture's size.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Nothing = 4 }

	public partial class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }

		/// <summary>
		/// Unity gives null when no enabled camera is tagged MainCamera. Here the enabled camera
		/// with the lowest depth is returned instead.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				Camera tagged = Array.Find(cameras, c => c.gameObject.tag == "MainCamera");
				return tagged ?? (cameras.Length > 0 ? cameras[0] : null);
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>(Object.FindObjectsOfType<Camera>());
				cameras.RemoveAll(c => !c.enabled);
				cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
				return cameras.ToArray();
			}
		}

		public Matrix4x4 cameraToWorldMatrix { get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)); } }

		// World units per pixel at the given distance in front of the camera.
		float UnitsPerPixel(float distance)
		{
			float halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return 2f * halfHeight / pixelHeight;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float u = UnitsPerPixel(position.z);
			Vector3 local = new Vector3((position.x - pixelWidth * 0.5f) * u, (position.y - pixelHeight * 0.5f) * u, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float u = UnitsPerPixel(local.z);
			return new Vector3(local.x / u + pixelWidth * 0.5f, local.y / u + pixelHeight * 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
	}
}
