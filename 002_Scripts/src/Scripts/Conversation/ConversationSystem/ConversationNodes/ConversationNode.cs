/*
 * Abstract ScriptableObject base for conversation graph nodes. It stores an ID, an editor
 * position, lists of parent and child node IDs, a note, a label and a visited flag.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 Base class for all node types.
 */
public abstract class ConversationNode: ScriptableObject
{
    public int ID { set; get; }
    public Vector2 Position { set; get; }
    public List<int> Parents { set; get; }
    public List<int> Children { set; get; }
    public string Note { set; get; }
    public string Label { set; get; }
    public bool Visited { set; get; }
}
