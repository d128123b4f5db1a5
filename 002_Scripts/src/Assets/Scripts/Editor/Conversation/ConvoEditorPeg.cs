using System;
using UnityEngine;

public class ConvoEditorPeg : MonoBehaviour
{
	public ConversationEditorLine Line { get; set; }
	public PegType Type { get; set; }
	public int Index { get; set; }

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void UpdatePegPosition(Vector3 newPosition)
	{
		gameObject.transform.position = newPosition;
	}
}
