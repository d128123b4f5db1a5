// Stand-in for the Unity engine (UnityEngine.AI): navigation. There is no baked mesh: the world is walkable and flat (a
// destination is taken at the agent's own height, as a navmesh under it would place it), and an agent walks straight
// to its destination at its speed, turning to face where it goes.
using System;

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position { get; internal set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_corners = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		internal static readonly string[] s_areas = new string[32];
		static NavMesh() { ResetAreas(); }
		internal static void ResetAreas()
		{
			Array.Clear(s_areas, 0, 32);
			s_areas[0] = "Walkable"; s_areas[1] = "Not Walkable"; s_areas[2] = "Jump";
		}

		public static int GetAreaFromName(string areaName) { return Array.IndexOf(s_areas, areaName); }

		/// <summary>Every point is on the walkable plane, so the nearest point is the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public sealed class NavMeshAgent : Behaviour, IEngineUpdate
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public int areaMask = NavMesh.AllAreas;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public bool isStopped;
		Vector3 m_destination;
		bool m_hasPath;
		Vector3 m_velocity;

		public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }
		public bool hasPath { get { return m_hasPath; } }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public Vector3 velocity { get { return m_velocity; } }
		public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }
		public NavMeshPath path
		{
			get { return new NavMeshPath { m_corners = m_hasPath ? new[] { transform.position, m_destination } : new Vector3[0] }; }
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			m_destination = new Vector3(target.x, transform.position.y, target.z);
			m_hasPath = true;
			return true;
		}

		public void ResetPath() { m_hasPath = false; m_velocity = Vector3.zero; }

		void IEngineUpdate.EngineFixedUpdate() { }
		void IEngineUpdate.EngineUpdate()
		{
			if (!m_hasPath || isStopped) { m_velocity = Vector3.zero; return; }
			Vector3 pos = transform.position;
			Vector3 next = Vector3.MoveTowards(pos, m_destination, speed * Time.deltaTime);
			m_velocity = (next - pos) / Time.deltaTime;
			Vector3 flat = new Vector3(m_velocity.x, 0f, m_velocity.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
			if (updatePosition) transform.position = next;
			if (next == m_destination) { m_hasPath = false; m_velocity = Vector3.zero; }
		}
	}
}
