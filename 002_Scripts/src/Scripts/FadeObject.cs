/*
 * Component holding a single public float fade target, with no behaviour of its own.
 */
using UnityEngine;

public class FadeObject : MonoBehaviour 
{
    public float fadeTo;
}
