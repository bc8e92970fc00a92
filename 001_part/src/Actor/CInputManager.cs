using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch input of the field (Global.InputMgr): the input lock, the bottom bar's joystick and the
/// picks of a tap in the world: the ray from the main camera through the touch hits the ground
/// (the Terrain layer) and the colliders of the spots; models are picked within their radius of
/// the ground point.
/// </summary>
public class CInputManager
{
    /// <summary>How far from a model's centre a tap still picks it (added to its radius).</summary>
    public const float PICK_RADIUS = 0.5f;
    /// <summary>How far from the camera a tap reaches.</summary>
    public const float PICK_DISTANCE = 1000f;

    bool m_bInputStop;

    public UIJoystick m_UIJoystick;

    public bool IsInputStop { get { return m_bInputStop; } }

    public void SetInputStop(bool Stop)
    {
        m_bInputStop = Stop;
        if (m_UIJoystick != null)
            m_UIJoystick.IsLock = Stop;
    }

    public bool IsJoystick()
    {
        return m_UIJoystick != null && m_UIJoystick.IsPress && m_UIJoystick.position.sqrMagnitude > 0f;
    }

    /// <summary>Direction of the joystick on the ground (x = world X, y = world Z).</summary>
    public Vector2 GetUIJoystickPos()
    {
        return m_UIJoystick != null ? m_UIJoystick.position : Vector2.zero;
    }

    /// <summary>A UI element is held (the joystick), so taps are not for the world.</summary>
    public bool IsUIHover()
    {
        return m_UIJoystick != null && m_UIJoystick.IsPress;
    }

    /// <summary>The ray from the main camera through the last touch; false with no main camera.</summary>
    static bool GetMouseRay(out Ray MouseRay)
    {
        Camera Cam = Camera.main;
        MouseRay = Cam != null ? Cam.ScreenPointToRay(Input.mousePosition) : new Ray();
        return Cam != null;
    }

    /// <summary>The ground point of the last tap: where its ray hits the terrain.</summary>
    public bool GetMousePickPos(ref Vector3 Pos)
    {
        Ray MouseRay;
        RaycastHit Hit;
        if (!GetMouseRay(out MouseRay) || !Physics.Raycast(MouseRay, out Hit, PICK_DISTANCE, GlobalValue.MaskTerrain))
            return false;
        Pos = Hit.point;
        return true;
    }

    /// <summary>The model of a live object nearest the last tap, within its radius.</summary>
    public CBaseModelControl GetMouseSphereCastPickBaseModelControl()
    {
        Vector3 Tap = Vector3.zero;
        if (!GetMousePickPos(ref Tap))
            return null;

        CBaseModelControl Best = null;
        float BestDist = float.MaxValue;
        foreach (EOBJECT_TYPE Type in new[] { EOBJECT_TYPE.OBJECT_MONSTER, EOBJECT_TYPE.OBJECT_NPC, EOBJECT_TYPE.OBJECT_TYPE_CHARACTER })
        {
            foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(Type))
            {
                if (Obj.Unit == null)
                    continue;
                Vector3 p = Obj.Unit.GetPathFinderPos();
                float d = new Vector2(p.x - Tap.x, p.z - Tap.z).magnitude;
                if (d <= Obj.ObjectRadius() + PICK_RADIUS && d < BestDist)
                {
                    BestDist = d;
                    Best = Obj.Unit;
                }
            }
        }
        return Best;
    }

    /// <summary>
    /// The object on one of the layers of LayerMask that a sphere of PICK_RADIUS cast along the
    /// last tap's ray meets first (fishing and mining spots); Pos gets the point it touched.
    /// </summary>
    public GameObject GetMouseSphereCastPick(int LayerMask, out Vector3 Pos)
    {
        Pos = Vector3.zero;
        Ray MouseRay;
        RaycastHit Hit;
        if (!GetMouseRay(out MouseRay) || !Physics.SphereCast(MouseRay, PICK_RADIUS, out Hit, PICK_DISTANCE, LayerMask))
            return null;
        Pos = Hit.point;
        return Hit.collider.gameObject;
    }
}

public enum EMinimpMode
{
    eNone = 0,
    eMini,              // the small map of the HUD
    eFull,              // the map window
}

/// <summary>
/// The minimap (Global.MiniMap, a scene object): the dots of the units shown on it, centred on
/// its target (the hero).
/// </summary>
public class CMiniMap : MonoBehaviour
{
    public Transform m_Target;
    public Camera m_Camera;

    EMinimpMode m_Mode = EMinimpMode.eMini;
    bool m_bEnable = true;
    bool m_bUpdateTerrain;
    readonly Dictionary<KeyValuePair<EOBJECT_TYPE, uint>, Vector3> m_Units = new Dictionary<KeyValuePair<EOBJECT_TYPE, uint>, Vector3>();

    public EMinimpMode MinimapMode { get { return m_Mode; } set { m_Mode = value; } }
    public bool IsEnable { get { return m_bEnable; } }

    void Awake()
    {
        Global.MiniMap = this;
    }

    void OnDestroy()
    {
        if (Global.MiniMap == this)
            Global.MiniMap = null;
    }

    /// <summary>Shows or hides the minimap; the right-top buttons take the layout that goes with it.</summary>
    public void EnableMinimap(bool Enable)
    {
        m_bEnable = Enable;
        m_Mode = Enable ? EMinimpMode.eMini : EMinimpMode.eNone;
        EnableCamera(Enable);
        CRightTopWIndow RightTop = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        if (RightTop != null)
            RightTop.EnableMinimap(Enable);
    }

    public void EnableCamera(bool Enable)
    {
        if (m_Camera != null)
            m_Camera.enabled = Enable && m_bEnable;
    }

    /// <summary>The terrain image is redrawn for the new field on the next frame.</summary>
    public void StartUpdateTerrain()
    {
        m_bUpdateTerrain = true;
    }

    public void UpdateUnitPos(CBaseObject Obj, Vector3 Pos)
    {
        if (Obj == null)
            return;
        m_Units[new KeyValuePair<EOBJECT_TYPE, uint>(Obj.GetObjectType(), Obj.GetId())] = Pos;
    }

    public void RemoveUnit(EOBJECT_TYPE Type, uint Id)
    {
        m_Units.Remove(new KeyValuePair<EOBJECT_TYPE, uint>(Type, Id));
    }

    public void RemoveAllUnit()
    {
        m_Units.Clear();
    }

    void LateUpdate()
    {
        if (m_Camera != null && m_Target != null)
        {
            Vector3 p = m_Target.position;
            m_Camera.transform.position = new Vector3(p.x, m_Camera.transform.position.y, p.z);
        }
        m_bUpdateTerrain = false;
    }
}

/// <summary>
/// The field camera (Global.CurrentCamera, on the main camera): follows its target at a zoom
/// distance; with TargetSearch it takes the hero as target by itself.
/// </summary>
public class CCameraControl : MonoBehaviour
{
    public Transform Target;
    public bool TargetSearch = true;
    public float m_Distance = 10f;
    public float m_Pitch = 45f;

    float m_ZoomFrom;
    float m_ZoomTo;
    float m_ZoomTime;
    float m_ZoomStart;

    void Awake()
    {
        Global.CurrentCamera = this;
    }

    void OnDestroy()
    {
        if (Global.CurrentCamera == this)
            Global.CurrentCamera = null;
    }

    /// <summary>Moves the camera to Distance over Time seconds.</summary>
    public void SetZoom(float Time, float Distance)
    {
        m_ZoomFrom = m_Distance;
        m_ZoomTo = Distance;
        m_ZoomTime = Time;
        m_ZoomStart = UnityEngine.Time.time;
        if (Time <= 0f)
            m_Distance = Distance;
    }

    /// <summary>Zoom of the camera view chosen in the options.</summary>
    public void SetZoomOption()
    {
        SGameOption Option = Global.GameMgr.m_Option;
        if (Option.CameraOptions != null && Option.CameraView >= 0 && Option.CameraView < Option.CameraOptions.Length)
            SetZoom(0f, Option.CameraOptions[Option.CameraView]);
    }

    void LateUpdate()
    {
        if (m_ZoomTime > 0f)
        {
            float t = Mathf.Clamp01((Time.time - m_ZoomStart) / m_ZoomTime);
            m_Distance = Mathf.Lerp(m_ZoomFrom, m_ZoomTo, t);
            if (t >= 1f)
                m_ZoomTime = 0f;
        }

        if (Target == null && TargetSearch && Global.HERO != null && Global.HERO.Unit != null)
            Target = Global.HERO.Unit.UnitTransform;
        if (Target == null)
            return;

        Quaternion Rot = Quaternion.Euler(m_Pitch, 0f, 0f);
        transform.rotation = Rot;
        transform.position = Target.position - Rot * Vector3.forward * m_Distance;
    }
}

/// <summary>
/// Camera staging of the menus (Global.CameraAction): while a full-screen menu is up, the field
/// camera stops drawing.
/// </summary>
public class CCameraAction : MonoBehaviour
{

    void Awake()
    {
        Global.CameraAction = this;
    }

    void OnDestroy()
    {
        if (Global.CameraAction == this)
            Global.CameraAction = null;
    }

    public void SetMainUI(bool bActive)
    {
        Camera Cam = GetComponent<Camera>();
        if (Cam != null)
            Cam.enabled = !bActive;
    }
}
