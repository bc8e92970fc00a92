// Stand-in for NGUI's UICamera, the component that turns input into UI events. The host that
// injects a click sets lastWorldPosition to where it "touched".
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// World position of the last touch or click.
    /// </summary>
    public static Vector3 lastWorldPosition = Vector3.zero;
}
