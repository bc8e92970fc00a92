using UnityEngine;

/// <summary>
/// The tutorial's dimming overlay. Four blockers (top, bottom, left, right) cover the screen
/// around a hole cut for the control the guide points at, so only that control can be touched; a
/// copy of the control can be placed on the overlay (above the dimming) and clicked there. The
/// blockers are dark while the black screen is on and clear otherwise; the all-blocker covers
/// the whole screen.
/// </summary>
public class CBlockArea : MonoBehaviour
{
    /// <summary>Half the size of the UI's design screen, in overlay units.</summary>
    public float m_HalfScreenWidth = 640f;
    public float m_HalfScreenHeight = 360f;
    /// <summary>Alpha of the blockers while the black screen is on.</summary>
    public float m_BlackAlpha = 0.6f;

    public UIWidget m_Top;
    public UIWidget m_Bottom;
    public UIWidget m_Left;
    public UIWidget m_Right;
    public UIWidget m_All;
    /// <summary>Parent of the overlay copies (SetCopyGameObjectOverLay); the area itself when unset.</summary>
    public Transform m_OverLay;

    GameObject m_CopyObject = null;
    GameObject m_CopyOverLayObject = null;
    Bounds m_Hole;
    bool m_HasHole = false;

    /// <summary>Cuts the hole around widget (in this area's space) and dims the rest when activeBlackScreen.</summary>
    public void CalcBoxCorners(UIWidget widget, bool activeBlackScreen)
    {
        if (widget == null)
            return;

        m_Hole = widget.CalculateBounds(transform);
        m_HasHole = true;

        float left = -m_HalfScreenWidth, right = m_HalfScreenWidth;
        float bottom = -m_HalfScreenHeight, top = m_HalfScreenHeight;
        Vector3 min = m_Hole.min, max = m_Hole.max;

        PlaceBlocker(m_Top, left, max.y, right, top);
        PlaceBlocker(m_Bottom, left, bottom, right, min.y);
        PlaceBlocker(m_Left, left, min.y, min.x, max.y);
        PlaceBlocker(m_Right, max.x, min.y, right, max.y);

        float alpha = activeBlackScreen ? m_BlackAlpha : 0f;
        SetAlpha(m_Top, alpha);
        SetAlpha(m_Bottom, alpha);
        SetAlpha(m_Left, alpha);
        SetAlpha(m_Right, alpha);

        if (m_All != null)
            m_All.gameObject.SetActive(false);
    }

    void PlaceBlocker(UIWidget blocker, float x0, float y0, float x1, float y1)
    {
        if (blocker == null)
            return;
        float w = Mathf.Max(0f, x1 - x0);
        float h = Mathf.Max(0f, y1 - y0);
        blocker.pivot = UIWidget.Pivot.Center;
        blocker.width = Mathf.RoundToInt(w);
        blocker.height = Mathf.RoundToInt(h);
        blocker.transform.localPosition = new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, 0f);
        blocker.gameObject.SetActive(w > 0f && h > 0f);
    }

    static void SetAlpha(UIWidget blocker, float alpha)
    {
        if (blocker != null)
            blocker.alpha = alpha;
    }

    /// <summary>Places a copy of go on the area, over the dimming, where widget is.</summary>
    public void SetCopyGameObject(GameObject go, UIWidget widget)
    {
        DestroyCopyGameObject();
        if (go == null)
            return;

        m_CopyObject = Instantiate(go) as GameObject;
        m_CopyObject.transform.parent = transform;
        m_CopyObject.transform.localScale = go.transform.localScale;
        Vector3 center = widget != null ? widget.CalculateBounds(transform).center : transform.InverseTransformPoint(go.transform.position);
        m_CopyObject.transform.localPosition = center;
        m_CopyObject.SetActive(true);
    }

    /// <summary>Places a copy of go on the overlay at the hole and returns it (the caller hooks its clicks).</summary>
    public GameObject SetCopyGameObjectOverLay(GameObject go)
    {
        if (m_CopyOverLayObject != null)
        {
            Destroy(m_CopyOverLayObject);
            m_CopyOverLayObject = null;
        }
        if (go == null)
            return null;

        Transform parent = m_OverLay != null ? m_OverLay : transform;
        m_CopyOverLayObject = Instantiate(go) as GameObject;
        m_CopyOverLayObject.transform.parent = parent;
        m_CopyOverLayObject.transform.localScale = go.transform.localScale;
        m_CopyOverLayObject.transform.localPosition = m_HasHole ? parent.InverseTransformPoint(transform.TransformPoint(m_Hole.center))
                                                                : parent.InverseTransformPoint(go.transform.position);
        m_CopyOverLayObject.SetActive(true);
        return m_CopyOverLayObject;
    }

    /// <summary>Removes the copies placed on the area.</summary>
    public void DestroyCopyGameObject()
    {
        if (m_CopyObject != null)
        {
            Destroy(m_CopyObject);
            m_CopyObject = null;
        }
        if (m_CopyOverLayObject != null)
        {
            Destroy(m_CopyOverLayObject);
            m_CopyOverLayObject = null;
        }
    }

    /// <summary>Forgets the hole: the blockers are hidden until the next CalcBoxCorners.</summary>
    public void ClearCalcInBoxSetting()
    {
        m_HasHole = false;
        GlobalUtill.GameObjectActive(m_Top, false);
        GlobalUtill.GameObjectActive(m_Bottom, false);
        GlobalUtill.GameObjectActive(m_Left, false);
        GlobalUtill.GameObjectActive(m_Right, false);
    }

    /// <summary>Covers (or uncovers) the whole screen, so nothing can be touched while a step waits.</summary>
    public void SetBlockAll(bool active)
    {
        if (m_All == null)
            return;
        m_All.pivot = UIWidget.Pivot.Center;
        m_All.width = Mathf.RoundToInt(m_HalfScreenWidth * 2f);
        m_All.height = Mathf.RoundToInt(m_HalfScreenHeight * 2f);
        m_All.transform.localPosition = Vector3.zero;
        m_All.gameObject.SetActive(active);
    }
}
