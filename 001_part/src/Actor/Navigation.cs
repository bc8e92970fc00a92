using System;
using UnityEngine;

/// <summary>
/// Ground navigation of the models. The field is one flat walkable cell on the X/Z plane (the
/// game's navigation meshes are art and not part of the client data); a path is the straight
/// line to the goal, walked at the object's move speed.
/// </summary>
namespace Navigation
{
    /// <summary>A walkable cell of the navigation mesh; the server addresses cells by index.</summary>
    public class CNaviCell
    {
        readonly int m_Index;

        public CNaviCell(int Index)
        {
            m_Index = Index;
        }

        public int Index()
        {
            return m_Index;
        }
    }

    /// <summary>The walkable ground of a field: the plane y = Height.</summary>
    public class CNaviMesh
    {
        public float Height = 0f;
    }

    public class CPathFinder
    {
        /// <summary>Puts Pos on the walkable ground of Mesh (no mesh: the plane y = 0).</summary>
        public static void SnapPointToCell(ref CNaviMesh Mesh, ref Vector3 Pos)
        {
            Pos.y = Mesh != null ? Mesh.Height : 0f;
        }

        /// <summary>Distance under which two points count as the same place.</summary>
        public const float _MOVEMENT_THRESHOLD = 0.1f;
        /// <summary>Slowest speed at which an object walks at all.</summary>
        public const float _SPEED_MIN = 0.1f;

        static readonly CNaviCell s_FieldCell = new CNaviCell(0);

        Vector3 m_Pos;
        Vector3 m_MovePos;
        CNaviCell m_Cell = s_FieldCell;
        CNaviCell m_MoveCell = s_FieldCell;
        float m_Speed = 1f;
        bool m_bMove;
        bool m_bPause;
        Action<bool> m_MoveCallBack;        // once, when the current move ends (true: arrived)
        Action<bool> m_AttachCallBack;      // every time a move ends

        public Vector3 Pos { get { return m_Pos; } }
        public Vector3 MovePos { get { return m_MovePos; } }
        public CNaviCell Cell { get { return m_Cell; } }
        public CNaviCell MoveCell { get { return m_MoveCell; } }
        public bool IsMove { get { return m_bMove; } }

        public float Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public void SetPosition(Vector3 Pos)
        {
            m_Pos = Pos;
            m_MovePos = Pos;
            m_bMove = false;
        }

        /// <summary>The cell at Pos, or null when Pos is off the walkable field.</summary>
        public CNaviCell FindCell(Vector3 Pos)
        {
            if (float.IsNaN(Pos.x) || float.IsNaN(Pos.z) || float.IsInfinity(Pos.x) || float.IsInfinity(Pos.z))
                return null;
            return s_FieldCell;
        }

        public bool CanMoveTo(Vector3 Pos, float Threshold)
        {
            if (FindCell(Pos) == null)
                return false;
            Vector2 d = new Vector2(Pos.x - m_Pos.x, Pos.z - m_Pos.z);
            return d.magnitude > Threshold;
        }

        /// <summary>Starts walking to Goal; false when it cannot be reached or is too slow.</summary>
        public bool MoveTo(Vector3 Goal, Action<bool> CallBack)
        {
            CNaviCell Cell = FindCell(Goal);
            if (Cell == null || m_Speed < _SPEED_MIN)
                return false;

            EndMove(false);
            m_MovePos = new Vector3(Goal.x, m_Pos.y, Goal.z);
            m_MoveCell = Cell;
            m_MoveCallBack = CallBack;
            m_bMove = true;
            m_bPause = false;
            return true;
        }

        /// <summary>Stops where the object stands; the goal becomes the current position.</summary>
        public bool Stop()
        {
            if (!m_bMove)
                return false;
            m_MovePos = m_Pos;
            m_MoveCell = m_Cell;
            EndMove(false);
            return true;
        }

        /// <summary>Holds the walk (an action such as a skill runs) until resumed or a new move.</summary>
        public void UpdatePause(bool Pause)
        {
            m_bPause = Pause;
        }

        /// <summary>The cell of that server index, or null (the field is one cell: any index on it).</summary>
        public CNaviCell FindCellByIndex(int Index)
        {
            return Index >= 0 ? s_FieldCell : null;
        }

        public void AttachMoveCallBack(Action<bool> CallBack)
        {
            m_AttachCallBack = CallBack;
        }

        public Action<bool> DetachMoveCallBack()
        {
            Action<bool> CallBack = m_MoveCallBack;
            m_MoveCallBack = null;
            return CallBack;
        }

        /// <summary>Walks DeltaTime seconds; true while still moving.</summary>
        public bool Update(float DeltaTime)
        {
            if (!m_bMove)
                return false;
            if (m_bPause)
                return true;

            Vector3 To = m_MovePos - m_Pos;
            To.y = 0f;
            float Dist = To.magnitude;
            float Step = m_Speed * DeltaTime;
            if (Dist <= Step || Dist <= _MOVEMENT_THRESHOLD)
            {
                m_Pos = new Vector3(m_MovePos.x, m_Pos.y, m_MovePos.z);
                m_Cell = m_MoveCell;
                EndMove(true);
                return false;
            }

            m_Pos += To / Dist * Step;
            return true;
        }

        void EndMove(bool Arrived)
        {
            bool WasMoving = m_bMove;
            m_bMove = false;
            Action<bool> CallBack = m_MoveCallBack;
            m_MoveCallBack = null;
            if (CallBack != null)
                CallBack(Arrived);
            if (WasMoving && m_AttachCallBack != null)
                m_AttachCallBack(Arrived);
        }
    }

    /// <summary>A 2D segment on the X/Z plane (y holds Z).</summary>
    public struct SLine2
    {
        public enum ELINE_CLASSIFICATION
        {
            COLLINEAR,              // on one line
            LINES_INTERSECT,        // the lines cross outside one of the segments
            SEGMENTS_INTERSECT,
            INTERSECT = SEGMENTS_INTERSECT,
            PARALLEL,
        }

        public Vector2 m_PointA;
        public Vector2 m_PointB;

        public SLine2(Vector2 PointA, Vector2 PointB)
        {
            m_PointA = PointA;
            m_PointB = PointB;
        }

        /// <summary>Where this segment crosses Other; Point is set for any crossing of the lines.</summary>
        public ELINE_CLASSIFICATION Intersection(SLine2 Other, ref Vector2 Point, float Epsilon)
        {
            Vector2 r = m_PointB - m_PointA;
            Vector2 s = Other.m_PointB - Other.m_PointA;
            float Denom = r.x * s.y - r.y * s.x;
            Vector2 qp = Other.m_PointA - m_PointA;

            if (Mathf.Abs(Denom) <= 1e-6f)
            {
                float Cross = qp.x * r.y - qp.y * r.x;
                return Mathf.Abs(Cross) <= Epsilon ? ELINE_CLASSIFICATION.COLLINEAR : ELINE_CLASSIFICATION.PARALLEL;
            }

            float t = (qp.x * s.y - qp.y * s.x) / Denom;
            float u = (qp.x * r.y - qp.y * r.x) / Denom;
            Point = m_PointA + r * t;

            float tl = r.magnitude > 0f ? Epsilon / r.magnitude : 0f;
            float ul = s.magnitude > 0f ? Epsilon / s.magnitude : 0f;
            if (t >= -tl && t <= 1f + tl && u >= -ul && u <= 1f + ul)
                return ELINE_CLASSIFICATION.SEGMENTS_INTERSECT;
            return ELINE_CLASSIFICATION.LINES_INTERSECT;
        }
    }

    /// <summary>A circle on the X/Z plane.</summary>
    public struct SCircle2
    {
        public Vector2 m_Center;
        public float m_Radius;

        public SCircle2(float X, float Z, float Radius)
        {
            m_Center = new Vector2(X, Z);
            m_Radius = Radius;
        }

        public void SetRadius(float Radius)
        {
            m_Radius = Radius;
        }

        /// <summary>True when the X/Z of Pos lies inside the circle (with Epsilon of slack).</summary>
        public bool PointIn(Vector3 Pos, float Epsilon)
        {
            Vector2 d = new Vector2(Pos.x, Pos.z) - m_Center;
            return d.magnitude <= m_Radius + Epsilon;
        }

        /// <summary>
        /// The point of the circle on the way from the centre to From (where one standing at From
        /// first reaches the circle); false when From is already inside.
        /// </summary>
        public bool Intersection(Vector2 From, float Epsilon, ref Vector2 Point)
        {
            Vector2 d = From - m_Center;
            float Dist = d.magnitude;
            if (Dist <= m_Radius + Epsilon || Dist <= 0f)
                return false;
            Point = m_Center + d / Dist * Mathf.Max(m_Radius - Epsilon, 0f);
            return true;
        }
    }
}
