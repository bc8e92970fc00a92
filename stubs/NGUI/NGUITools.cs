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
}
