/*
 * Declares the node kinds and the flat per-node record of a conversation graph, where nodes point
 * to each other by Id through the Children and Parents lists instead of by reference.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each value is pinned explicitly, so stored integers keep their meaning even if members are
/// reordered.
/// </summary>
public enum ConversationNodeTypes {
	Dialogue = 0,
	Item = 1,
	Quest = 2,
	Status = 3,
	Choice = 4,
	Bias = 5,
	CriticalBias = 6,
	Boss = 7,
	Data = 8,
	CriticalBiasStatus = 9,
	Animation = 10,
	BiasEvent = 11,
}

public struct XMLDataNode {
	public int Id;
	public ConversationNodeTypes NodeType;
	public string Dialogue;
	public string Speaker;
	public string Key;
	public List<string> Choices;
	public Vector2 Position;
	public List<int> Children;
	public List<int> Parents;
	public Actions Action;
	public string ActionName;
	public string BiasName;
	public string Note;
	public string Label;
	public ObjectiveState CheckState;
	public string CriticalBiasToCheck;
	public string CriticalBiasStateToMatch;
	public BossBattleType BossType;
	public bool isPlayer;
	public BiasEventNodeType BiasEventType;
	public string BiasEventName;
}
