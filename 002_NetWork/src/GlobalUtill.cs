using UnityEngine;

/// <summary>
/// Small helpers shared by the windows and managers.
/// </summary>
public class GlobalUtill
{
    /// <summary>
    /// Shows or hides the object; a missing object is skipped and an object already in that state
    /// is left alone, so OnEnable/OnDisable run only on a real change.
    /// </summary>
    public static void GameObjectActive(GameObject obj, bool bActive)
    {
        if (obj == null || obj.activeSelf == bActive)
            return;

        obj.SetActive(bActive);
    }

    public static void GameObjectActive(Component com, bool bActive)
    {
        if (com == null)
            return;

        GameObjectActive(com.gameObject, bActive);
    }
}
