using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>A row of a UIReuseGrid: the data a cell shows. Index is its place in the grid.</summary>
public interface IReuseCellData
{
    int Index { get; set; }
}

/// <summary>
/// A cell object of a UIReuseGrid. The grid keeps only as many cells as fit the view and calls
/// UpdateData on each with the row it shows now.
/// </summary>
public class UIReuseScrollViewCell : MonoBehaviour
{
    /// <summary>The grid that owns the cell.</summary>
    [NonSerialized] public UIReuseGrid m_ParentGrid;
    /// <summary>The row shown, or null while the cell is unused.</summary>
    [NonSerialized] public IReuseCellData m_CellData;

    /// <summary>Shows CellData. The base only keeps it; every cell shows its own fields.</summary>
    public virtual void UpdateData(IReuseCellData CellData)
    {
        m_CellData = CellData;
    }
}

/// <summary>
/// The scroll view of a UIReuseGrid: it moves the grid's first shown row, by drags or by a spring
/// towards a target row (ScrollTo), which StopScroll halts.
/// </summary>
public class UIReuseScrollView : MonoBehaviour
{
    public UIReuseGrid m_Grid;
    public float m_SpringSpeed = 12f;     // rows per second of ScrollTo

    int m_TargetIndex = -1;
    float m_Position = 0f;

    /// <summary>Scrolls smoothly until Index is the first row shown.</summary>
    public void ScrollTo(int Index)
    {
        if (m_Grid == null)
            return;
        m_Position = m_Grid.FirstIndex;
        m_TargetIndex = Mathf.Max(0, Index);
    }

    public void StopScroll()
    {
        m_TargetIndex = -1;
    }

    void Update()
    {
        if (m_TargetIndex < 0 || m_Grid == null)
            return;
        m_Position = Mathf.MoveTowards(m_Position, m_TargetIndex, m_SpringSpeed * Time.deltaTime);
        int index = Mathf.RoundToInt(m_Position);
        if (index != m_Grid.FirstIndex)
            m_Grid.SetPostion(index);
        if (Mathf.Approximately(m_Position, m_TargetIndex))
            m_TargetIndex = -1;
    }
}

/// <summary>
/// A grid that reuses a few cell objects for a long list of rows (the game's extension of NGUI's
/// grid). InitData makes the cells from m_CellPrefab; AddItem/RemoveItem/ClearItem change the rows;
/// UpdateAllCellData shows the rows from FirstIndex on in the cells, hiding unused cells.
/// </summary>
public class UIReuseGrid : MonoBehaviour
{
    /// <summary>Called for each cell when InitData makes it.</summary>
    public delegate void Func(UIReuseScrollViewCell Cell);

    public GameObject m_CellPrefab;
    public int m_CellCount = 8;           // cell objects made (the rows that fit the view, plus one)
    public int m_Columns = 1;             // cells per line
    public float m_CellWidth = 100f;
    public float m_CellHeight = 100f;
    public bool m_Horizontal = false;
    public UIReuseScrollView m_ReuseScrollView;

    readonly List<IReuseCellData> m_DataList = new List<IReuseCellData>();
    UIReuseScrollViewCell[] m_Cells = new UIReuseScrollViewCell[0];
    int m_FirstIndex = 0;

    public List<IReuseCellData> DataList
    {
        get { return m_DataList; }
    }

    public UIReuseScrollViewCell[] CellListData
    {
        get { return m_Cells; }
    }

    public int MaxCellData
    {
        get { return m_DataList.Count; }
    }

    public int MaxCellList
    {
        get { return m_Cells.Length; }
    }

    /// <summary>The row shown in the first cell.</summary>
    public int FirstIndex
    {
        get { return m_FirstIndex; }
    }

    /// <summary>Makes the cell objects once (again after a new prefab); CellInit runs for each.</summary>
    public void InitData(Func CellInit = null)
    {
        if (m_Cells.Length == 0)
        {
            List<UIReuseScrollViewCell> cells = new List<UIReuseScrollViewCell>();
            // Cells already placed under the grid (by the prefab) are used first.
            foreach (UIReuseScrollViewCell existing in GetComponentsInChildren<UIReuseScrollViewCell>(true))
                cells.Add(existing);
            if (m_CellPrefab != null)
            {
                while (cells.Count < m_CellCount)
                {
                    GameObject go = NGUITools.AddChild(gameObject, m_CellPrefab);
                    go.name = "Cell" + cells.Count;
                    UIReuseScrollViewCell cell = go.GetComponent<UIReuseScrollViewCell>();
                    if (cell == null)
                    {
                        Destroy(go);
                        Debug.LogError(name + ": the cell prefab has no UIReuseScrollViewCell");
                        break;
                    }
                    cells.Add(cell);
                }
            }
            m_Cells = cells.ToArray();
            for (int i = 0; i < m_Cells.Length; i++)
            {
                m_Cells[i].m_ParentGrid = this;
                m_Cells[i].gameObject.SetActive(false);
            }
        }
        if (CellInit != null)
            for (int i = 0; i < m_Cells.Length; i++)
                CellInit(m_Cells[i]);
        if (m_ReuseScrollView != null && m_ReuseScrollView.m_Grid == null)
            m_ReuseScrollView.m_Grid = this;
    }

    public void AddItem(IReuseCellData Data, bool bUpdate = false)
    {
        if (Data == null)
            return;
        Data.Index = m_DataList.Count;
        m_DataList.Add(Data);
        if (bUpdate)
            UpdateAllCellData();
    }

    public void RemoveItem(IReuseCellData Data, bool bUpdate)
    {
        if (m_DataList.Remove(Data) == false)
            return;
        for (int i = 0; i < m_DataList.Count; i++)
            m_DataList[i].Index = i;
        if (bUpdate)
            UpdateAllCellData();
    }

    /// <summary>Removes every row and goes back to the top.</summary>
    public void ClearItem(bool bUpdate = true)
    {
        m_DataList.Clear();
        m_FirstIndex = 0;
        if (m_ReuseScrollView != null)
            m_ReuseScrollView.StopScroll();
        if (bUpdate)
            UpdateAllCellData();
    }

    public IReuseCellData GetCellData(int Index)
    {
        return (Index >= 0 && Index < m_DataList.Count) ? m_DataList[Index] : null;
    }

    /// <summary>Scrolls so that row Index is in the first line (as far as the rows go) and shows it.</summary>
    public void SetPostion(int Index)
    {
        int columns = Mathf.Max(1, m_Columns);
        int lastFirst = Mathf.Max(0, m_DataList.Count - m_Cells.Length);
        lastFirst = (lastFirst + columns - 1) / columns * columns;
        m_FirstIndex = Mathf.Clamp(Index / columns * columns, 0, lastFirst);
        UpdateAllCellData();
    }

    /// <summary>Shows the rows from FirstIndex on in the cells; cells without a row are hidden.</summary>
    public void UpdateAllCellData()
    {
        if (m_Cells.Length == 0)
            InitData();
        if (m_FirstIndex >= m_DataList.Count)
            m_FirstIndex = 0;

        int columns = Mathf.Max(1, m_Columns);
        for (int i = 0; i < m_Cells.Length; i++)
        {
            UIReuseScrollViewCell cell = m_Cells[i];
            if (cell == null)
                continue;
            int row = m_FirstIndex + i;
            if (row < m_DataList.Count)
            {
                int line = i / columns, column = i % columns;
                cell.transform.localPosition = m_Horizontal
                    ? new Vector3(line * m_CellWidth, -column * m_CellHeight, 0f)
                    : new Vector3(column * m_CellWidth, -line * m_CellHeight, 0f);
                cell.gameObject.SetActive(true);
                cell.m_CellData = m_DataList[row];
                cell.UpdateData(m_DataList[row]);
            }
            else
            {
                cell.m_CellData = null;
                cell.gameObject.SetActive(false);
            }
        }
    }
}
