/*
 * Asset holding a character's name tag and portrait, which can be created from the Unity asset
 * menu.
 */
using UnityEngine;

[ CreateAssetMenu( fileName = "CharacterDetails", menuName = "Create Character Details Item", order = 0 ) ]
public class CharacterDetails : ScriptableObject
{
	public string  characterNameTag;
	public Sprite  characterPortrait;
}
