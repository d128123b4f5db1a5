using SVGImporter;
using UnityEngine;

/** An item the player can carry, on an item prefab in Resources/Items. Its name is the key that conversations and
 *  actions use; its title and icon are what the player sees. */
public class Item : MonoBehaviour
{
	public string m_name;
	public string m_title;
	public SVGAsset m_icon;
}
