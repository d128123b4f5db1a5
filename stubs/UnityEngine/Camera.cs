// Stand-in for the Unity engine (UnityEngine): Camera and Screen. A camera projects and un-projects points with its
// field of view (or orthographic size) over the screen's size, so ScreenPointToRay and WorldToScreenPoint agree.
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, unlike Unity, where these give the current screen or
		/// window size in pixels.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }
		float HalfHeightAt(float depth) { return orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		/// <summary>
		/// Rays span the whole screen here, not the camera's pixel rect as in Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			Transform t = transform;
			if (orthographic)
			{
				Vector3 origin = t.position + t.right * (nx * orthographicSize * Aspect) + t.up * (ny * orthographicSize) + t.forward * nearClipPlane;
				return new Ray(origin, t.forward);
			}
			float h = HalfHeightAt(1f);
			Vector3 dir = t.forward + t.right * (nx * h * Aspect) + t.up * (ny * h);
			return new Ray(t.position + dir.normalized * nearClipPlane, dir);
		}

		/// <summary>The point at distance position.z in front of the camera, under the screen point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f, h = HalfHeightAt(position.z);
			Transform t = transform;
			return t.position + t.forward * position.z + t.right * (nx * h * Aspect) + t.up * (ny * h);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformDirection(position - transform.position);
			float depth = local.z, h = HalfHeightAt(depth);
			float nx = local.x / (h * Aspect), ny = local.y / h;
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, depth);
		}
	}
}
