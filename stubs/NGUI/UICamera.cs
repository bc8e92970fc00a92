// Stand-in for NGUI's UICamera, the component on the UI camera that turns input into UI events.
// The host that injects a click may set where it "touched": lastWorldPosition (world space) and
// lastEventPosition (screen pixels). currentCamera is the camera that sent the last event: the
// one the host set, else the camera of the first enabled UICamera, else Camera.main.
// eventReceiverMask names the layers that receive events: while UICameras are enabled, a host
// click reaches an object only when some UICamera's camera draws its layer and its mask holds it
// (the game blocks all UI input by setting the mask to 0).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// World position of the last touch or click.
    /// </summary>
    public static Vector3 lastWorldPosition = Vector3.zero;

    /// <summary>
    /// Screen position (pixels from the bottom-left corner) of the last touch or click.
    /// </summary>
    public static Vector2 lastEventPosition = Vector2.zero;

    /// <summary>
    /// Layers whose objects receive UI events from this camera.
    /// </summary>
    public LayerMask eventReceiverMask = -1;

    static Camera s_CurrentCamera;

    void OnEnable()
    {
        EngineHost.ClickFilter = ReceivesEvents;
    }

    /// <summary>
    /// Whether a tap can reach the object: true with no enabled UICamera, else when one of them
    /// draws the object's layer and sends events to it.
    /// </summary>
    static bool ReceivesEvents(GameObject go)
    {
        UICamera[] cams = Object.FindObjectsOfType<UICamera>();
        bool any = false;
        int layerBit = 1 << go.layer;
        for (int i = 0; i < cams.Length; i++)
        {
            if (!cams[i].enabled) continue;
            any = true;
            Camera cam = cams[i].GetComponent<Camera>();
            int drawn = cam != null ? cam.cullingMask : -1;
            if ((drawn & cams[i].eventReceiverMask & layerBit) != 0) return true;
        }
        return !any;
    }

    /// <summary>
    /// The camera that sent the last UI event.
    /// </summary>
    public static Camera currentCamera
    {
        get
        {
            if (s_CurrentCamera != null) return s_CurrentCamera;
            UICamera[] cams = Object.FindObjectsOfType<UICamera>();
            for (int i = 0; i < cams.Length; i++)
            {
                if (!cams[i].enabled) continue;
                Camera cam = cams[i].GetComponent<Camera>();
                if (cam != null) return cam;
            }
            return Camera.main;
        }
        set { s_CurrentCamera = value; }
    }
}
