// Stand-in for NGUI's NGUITools helpers that the game calls. Not stock NGUI but called by the
// game: the one-argument AddSprite(GameObject), which adds a child sprite drawn above the
// widgets already there.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Adds a new empty child object under the parent.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("GameObject");
        Attach(parent, go);
        return go;
    }

    /// <summary>
    /// Instantiates the prefab under the parent, with a reset local transform and the parent's
    /// layer. The copy keeps the prefab's name, so paths to it stay readable.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go == null)
            return null;
        go.name = prefab.name;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null)
            return;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>
    /// Adds a child object "Sprite" with a UISprite whose depth is above every widget already under
    /// the object, and returns the sprite.
    /// </summary>
    public static UISprite AddSprite(GameObject go)
    {
        int depth = CalculateNextDepth(go);
        GameObject child = AddChild(go);
        child.name = "Sprite";
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.depth = depth;
        return sprite;
    }

    static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        if (go != null)
        {
            UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
            for (int i = 0; i < widgets.Length; i++)
            {
                if (widgets[i].depth > depth)
                    depth = widgets[i].depth;
            }
        }
        return depth + 1;
    }

    /// <summary>
    /// Activates or deactivates the object.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }

    /// <summary>
    /// Puts every object below the transform (not the transform itself) on the layer.
    /// </summary>
    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    /// <summary>
    /// The camera that draws the layer: the first enabled camera whose culling mask holds it,
    /// or null.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        Camera[] cameras = Camera.allCameras;
        for (int i = 0; i < cameras.Length; i++)
            if ((cameras[i].cullingMask & layerMask) != 0) return cameras[i];
        return null;
    }

    /// <summary>
    /// Destroys the object, first taking a GameObject out of its parent so that the parent's
    /// children no longer list it this frame, as NGUI does.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }
}
