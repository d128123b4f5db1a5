/*
 * Plays this GameObject's legacy Animation once per click. If onlyAnimateOnce is set, it also
 * starts a countdown of the clip's length and then removes this component, so later clicks do
 * nothing.
 */
using UnityEngine;

public class AmbientObject : MonoBehaviour
{
    private GameObject objectToAnimate;
    public bool onlyAnimateOnce = false;
    private bool startDestroy;
    /// <summary>
    /// The starting value is never used, because OnClick overwrites it before the countdown begins.
    /// </summary>
    private float timeUntilDestroy = 500;

    // Use this for initialization
    void Start()
    {
        objectToAnimate = gameObject;
        if (objectToAnimate == null || objectToAnimate.GetComponent<Animation>() == null)
        {
            // Removes only this component, not the GameObject.
            Destroy(this);
        }
    }

    void Update()
    {
        if (startDestroy)
        {
            if (timeUntilDestroy <= 0)
            {
                Destroy(this);
            }
            else
            {
                timeUntilDestroy -= Time.deltaTime;
            }
        }
    }

    public void OnClick()
    {
        // Once the countdown has started, further clicks are ignored.
        if (startDestroy) { return; }
        objectToAnimate.GetComponent<Animation>().wrapMode = WrapMode.Once;
        objectToAnimate.GetComponent<Animation>().Play();
        if (onlyAnimateOnce)
        {
            startDestroy = true;
            // Countdown in seconds: a 2-second clip removes the component 2 seconds after the
            // click.
            timeUntilDestroy = objectToAnimate.GetComponent<Animation>().clip.length;
        }
    }
}
