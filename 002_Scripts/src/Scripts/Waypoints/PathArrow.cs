/*
 * Fades the arrow's material alpha up from zero and back down again, timed from when Start runs.
 */
using UnityEngine;

public class PathArrow : MonoBehaviour {
	public float m_maxFadeInTime = 0.35f;
	private Material m_material;

	private float m_startTime;
	// Use this for initialization
	void Start () {
		m_startTime = Time.time;
		m_material = GetComponent<MeshRenderer>().material;
		m_material.color = new Color(m_material.color.r,m_material.color.g,m_material.color.b, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha is (0.35 - |t - 0.35|) * 2.2 with the default fade time, so it peaks at 0.77 when
		// t is 0.35 s and is back to 0 at t = 0.7 s.
		float timeSinceStarted = Mathf.Abs(Time.time - m_startTime - m_maxFadeInTime);
		m_material.color = new Color(m_material.color.r, m_material.color.g, m_material.color.b, (m_maxFadeInTime - timeSinceStarted) * 2.2f);
	}
}
