// Stand-in for NGUI's NGUIMath helpers that the game calls.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// Moves the transform so that it lies over the target as seen on screen: the target's
    /// position goes through its layer's camera to the viewport and back out through the
    /// transform's layer camera. Without those cameras the target's world position is taken over
    /// and the transform keeps its own depth (z).
    /// </summary>
    public static void OverlayPosition(Transform trans, Transform target)
    {
        if (trans == null || target == null) return;
        Camera myCam = NGUITools.FindCameraForLayer(trans.gameObject.layer);
        Camera targetCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
        Vector3 worldPos;
        if (myCam != null && targetCam != null)
        {
            worldPos = myCam.ViewportToWorldPoint(targetCam.WorldToViewportPoint(target.position));
        }
        else
        {
            worldPos = target.position;
            worldPos.z = trans.position.z;
        }
        Transform parent = trans.parent;
        trans.localPosition = parent != null ? parent.InverseTransformPoint(worldPos) : worldPos;
    }
}
