using UnityEngine;

// @cond SHOWINAPI
public class RDataEventExample : MonoBehaviour {
}
// @endcond
