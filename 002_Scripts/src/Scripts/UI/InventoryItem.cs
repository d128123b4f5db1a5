/*
 * Inventory slot that shows an item icon as either an SVG or a sprite and plays its added or off
 * animation through animator triggers.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    [SerializeField]
    private Animator _animator = null;

    [SerializeField]     // The icon for the item.
    private SVGImage _icon = null;

    [SerializeField]     // The icon for the item.
    private Image _rasterIcon = null;

    private const string ADDED_ANIMATION_TAG = "ItemIn";
    private const string OFF_ANIMATION_TAG = "ItemOff";

    public void SetIcon(SVGAsset image)
    {
        _icon.vectorGraphics = image;
    }

    public void SetIcon(Sprite sprite)
    {
        _rasterIcon.sprite = sprite;
    }

    public void PlayAddedAnimation()
    {
        // The object is activated before the "ItemIn" trigger fires so the slot is visible when
        // the animation plays.
        gameObject.SetActive(true);
        _animator.SetTrigger(ADDED_ANIMATION_TAG);
    }

    public void TurnOffItem()
    {
        gameObject.SetActive(false);
        _animator.SetTrigger(OFF_ANIMATION_TAG);
    }
}
