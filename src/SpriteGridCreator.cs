/*
 * Builds a table of child sprite objects laid out as a grid, one per Cell in m_Cells in row-major
 * order, with column widths and row heights taken from the TableLine entries in m_Cols and m_Rows.
 * Each line has either a fixed size or a percentage of what is left of m_fWidth or m_fHeight once
 * all fixed lines are subtracted. UpdateTable steps the grid toward m_inewCol by m_inewRow through
 * UpdateTableCOL and UpdateTableRow, which add or remove cells and lines. UpdateCells then creates
 * missing sprite objects, sizes and places each one from the anchor offset and refreshes the
 * collider, and UpdateUVS applies m_Mat and per-cell second UV rectangles.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteGridCreator : MonoBehaviour
{
    /// <summary>
    /// m_inewCol and m_inewRow are the target size for UpdateTable; m_iCol and m_iRow are the size
    /// it has stepped to so far, and m_iCol drives all cell indexing.
    /// </summary>
    public int m_inewCol;
    public int m_inewRow;
    public int m_iCol;
    public int m_iRow;
    /// <summary>
    /// m_ioldCol and m_ioldRow hold the size that m_Cells currently reflects; the resize methods
    /// compare against them to find how many lines to add or remove.
    /// </summary>
    [SerializeField]
    private int m_ioldCol;
    [SerializeField]
    private int m_ioldRow;
    /// <summary>
    /// Total size shared by the grid; percentage lines divide only what is left after the fixed
    /// lines are taken out.
    /// </summary>
    public float m_fWidth = 100;
    public float m_fHeight = 100;
    /// <summary>
    /// The cell at column x and row y sits at index y * m_iCol + x.
    /// </summary>
    public List<Cell> m_Cells = new List<Cell>();
    public List<TableLine> m_Rows = new List<TableLine>();
    public List<TableLine> m_Cols = new List<TableLine>();
    public string[] m_sAnchorNames = new string[] { "UL", "UM", "UR", "ML", "MM", "MR", "BL", "BM", "BR" };
    /// <summary>
    /// Index from 0 to 8 into m_sAnchorNames, read by UpdateOffset.
    /// </summary>
    public int m_iAnchorPoint;
    public Material m_Mat;
    public Vector3 m_v3Offset = Vector3.zero;
    public bool m_bAtlasTexturForAllChilds;
    public string m_AtlasTextur;
    public bool m_bUV2;
    public string m_sUV2TextureName = string.Empty;
    public Vector2 m_v2ScrollPos;
    public bool m_bCollider;
    public BoxCollider m_BC;

    private void Awake()
    {
        // Caches an existing collider so that UpdateCollider and ColliderEnable reuse it instead
        // of adding a second one.
        m_BC = gameObject.GetComponent<BoxCollider>();
    }

    public void UpdateCells()
    {
        float SizeFixedWidth = 0;
        float SizeFixedHeight = 0;

        // The offset must be known before any cell is placed, and the sprites must exist before
        // the loop reads their Sprite component.
        UpdateOffset();
        CreateSprites();
        for (int i = 0; i < m_Cells.Count; i++)
        {
            var S = m_Cells[i].m_goSpriteObject.GetComponent<Sprite>();
            // Each sprite is reset to anchor index 0 with m_bSetWidthAndHeight off, and the grid
            // then sets its width and height directly.
            S.m_iAnchorPoint = 0;
            S.m_bSetWidthAndHeight = false;
            var XandY = GetXY(i);

            int x = (int)XandY.x;
            int y = (int)XandY.y;

            // Example: m_fWidth 100 with columns fixed 20, 50 percent and 50 percent gives a fixed
            // total of 20, so each percentage column is (100 - 20) * 50 / 100 = 40 wide.
            if (m_Cols[x].bPercent)
            {
                SizeFixedWidth = GetFixedWidth();
                S.m_fWidth = (m_fWidth - SizeFixedWidth) * m_Cols[x].fSize / 100f;
            }
            else
            {
                S.m_fWidth = m_Cols[x].fSize;
            }
            if (m_Rows[y].bPercent)
            {
                SizeFixedHeight = GetFixedHeight();
                S.m_fHeight = (m_fHeight - SizeFixedHeight) * m_Rows[y].fSize / 100f;
            }
            else
            {
                S.m_fHeight = m_Rows[y].fSize;
            }


            // x sums the widths of all columns left of this cell, so with the example widths 20,
            // 40, 40 the third column starts at 60. y sums downward as a negative value, so rows
            // stack below the first.
            float width = 0;
            for (int k = 0; k < XandY.x; k++)
            {
                if (m_Cols[k].bPercent)
                {
                    width += (m_fWidth - SizeFixedWidth) * m_Cols[k].fSize / 100f;
                }
                else
                {
                    width += m_Cols[k].fSize;
                }
            }
            float height = 0;
            for (int k = 0; k < XandY.y; k++)
            {
                if (m_Rows[k].bPercent)
                {
                    height -= ((m_fHeight - SizeFixedHeight) * m_Rows[k].fSize / 100f);
                }
                else
                {
                    height -= (m_Rows[k].fSize);
                }
            }
            S.UpdateMesh();
            m_Cells[i].m_goSpriteObject.transform.localPosition = m_v3Offset + new Vector3(width, height, 0);

            // Runs after every cell is moved, so the collider is recomputed once per cell.
            UpdateCollider();
        }
    }

    void CreateSprites()
    {
        for (int i = 0; i < m_Cells.Count; i++)
        {
            if (m_Cells[i].m_goSpriteObject == null)
            {
                // Cells without an object get a new child named "Sprite" carrying a Sprite
                // component; cells that already have one are left alone.
                GameObject go = new GameObject();
                go.name = "Sprite";
                go.transform.parent = transform;
                go.AddComponent<Sprite>();
                m_Cells[i].m_goSpriteObject = go;
            }
        }
    }

    public void UpdateCollider()
    {
        if (m_bCollider)
        {
            // The collider is added only when it is needed and none is cached yet.
            if(m_BC == null)
            {
                m_BC =  gameObject.AddComponent<BoxCollider>();
            }
            Vector3 m_LB = Vector3.zero;
            Vector3 m_UB = Vector3.zero;
            // Arguments follow the same (size, center) order used in SpriteUV2Calculator, so m_UB
            // receives the size and m_LB the center; the collider always has a depth of 1.
            ObjectSizeCalulator.CalcObjectSize(gameObject, ref m_UB, ref m_LB);
            m_BC.size = new Vector3(m_UB.x, m_UB.y, 1);
            m_BC.center = m_LB;
            
        }
        else
        {
            // With colliders turned off, whatever BoxCollider is on the object is destroyed
            // immediately, which also works outside play mode.
            BoxCollider Bc = gameObject.GetComponent<BoxCollider>();
            if(Bc != null)
            {
                DestroyImmediate(Bc);
            }
        }
    }

    public void ColliderEnable(bool bEnableState)
    {
        // Disabling goes through only when no cell's MeshRenderer is enabled; a request to enable
        // is always applied.
        if (!bEnableState)
        {
            int nextInt = m_Cells.Count;
            for (int i = 0; i < nextInt; i++)
            {
                if (m_Cells[i].m_goSpriteObject.GetComponent<MeshRenderer>().enabled)
                {
                    return;
                }
            }
        }

        if (null != m_BC)
        {
            m_BC.enabled = bEnableState;
        }
    }

    /// <summary>
    /// Returns the total Width of the Mesh Faces with the Width in pixels
    /// </summary>
    float GetFixedWidth()
    {
        float width = 0;
        for (int i = 0; i < m_Cols.Count; i++)
        {
            if (!m_Cols[i].bPercent)
            {
                width += m_Cols[i].fSize;
            }
        }
        return width;
    }

    /// <summary>
    /// Returns the total Height of the Mesh Faces with the Height in pixels
    /// </summary>
    float GetFixedHeight()
    {
        float height = 0;
        for (int i = 0; i < m_Rows.Count; i++)
        {
            if (!m_Rows[i].bPercent)
            {
                height += m_Rows[i].fSize;
            }
        }
        return height;
    }

    /// <summary>
    /// Return a Vector2 (x,y) of the mesh width/height
    /// </summary>
    Vector2 GetDimensions()
    {
        // The fixed totals are needed first because percentage lines share only the remaining
        // space.
        float SizeFixedWidth = GetFixedWidth();
        float SizeFixedHeight = GetFixedHeight();
        Vector2 dim = Vector2.zero;
        for (int i = 0; i < m_Cols.Count; i++)
        {
            if (m_Cols[i].bPercent)
            {
                dim.x += (m_fWidth - SizeFixedWidth) * m_Cols[i].fSize / 100f;
            }
            else
            {
                dim.x += m_Cols[i].fSize;
            }
        }
        // dim.y comes out negative, matching the downward row placement in UpdateCells, which
        // UpdateOffset relies on.
        for (int i = 0; i < m_Rows.Count; i++)
        {
            if (m_Rows[i].bPercent)
            {
                dim.y -= ((m_fHeight - SizeFixedHeight) * m_Rows[i].fSize / 100f);
            }
            else
            {
                dim.y -= (m_Rows[i].fSize);
            }
        }
        return dim;
    }

    Vector2 GetXY(int Index)
    {
        Vector2 xy = new Vector2();
        // Example: with 3 columns, index 5 gives x = 5 % 3 = 2 and y = floor(5 / 3) = 1.
        xy.x = Index % m_iCol;
        xy.y = Mathf.FloorToInt(Index / (float)m_iCol);
        return xy;
    }

    public int GetIndexOfCell(int x, int y)
    {
        // Inverse of GetXY: (2, 1) with 3 columns gives 1 * 3 + 2 = 5.
        return y * m_iCol + x;
    }

    public void UpdateTable()
    {
        // Columns are stepped one at a time before rows, and each step rebuilds m_Cells so that
        // the cell count follows the current m_iCol and m_iRow until it equals the target product.
        while (m_inewCol * m_inewRow != m_Cells.Count)
        {
            if (m_iCol - m_inewCol < 0)
            {
                m_iCol++;
                UpdateTableCOL();
            }
            else if (m_iCol - m_inewCol > 0)
            {
                m_iCol--;
                UpdateTableCOL();
            }
            else if (m_iRow - m_inewRow < 0)
            {
                m_iRow++;
                UpdateTableRow();
            }
            else if (m_iRow - m_inewRow > 0)
            {
                m_iRow--;
                UpdateTableRow();
            }
        }
    }
    public void UpdateTableCOL()
    {
        // Changes are made on a copy, which then replaces m_Cells at the end.
        List<Cell> NewCells = new List<Cell>();
        NewCells.AddRange(m_Cells);

        if (m_iCol != m_ioldCol)
        {
            int diff = m_ioldCol - m_iCol;
            // A negative diff means columns were added: one TableLine per new column, then new
            // cells inserted in each row.
            if (diff < 0)
            {
                diff = Mathf.Abs(diff);
                for (int i = 0; i < diff; i++)
                {
                    m_Cols.Add(new TableLine());
                }
                // Rows are walked from last to first so that insertions do not shift the positions
                // of rows still to be handled.
                for (int i = m_iRow - 1; i >= 0; i--)
                {
                    for (int j = 0; j < diff; j++)
                    {
                        if (NewCells.Count > m_iCol - 1 + (m_iCol - 1) * i + j)
                        {
                            NewCells.Insert(m_iCol - 1 + (m_iCol - 1) * i + j, new Cell());
                        }
                        else
                        {
                            // Past the end of the list a cell is appended, except when the grid
                            // had no rows yet.
                            if (m_ioldRow != 0)
                            {
                                NewCells.Add(new Cell());
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < diff; i++)
                {
                    m_Cols.RemoveAt(m_Cols.Count - 1);
                }
                // When shrinking, each removed cell's sprite object is destroyed before the cell
                // is dropped, walking rows from last to first so that earlier indices stay valid.
                for (int j = m_ioldRow; j > 0; j--)
                {
                    for (int i = diff; i >= 1; i--)
                    {
                        DestroyImmediate(NewCells[m_ioldCol * j - 2 + i].m_goSpriteObject);
                        NewCells.RemoveAt(m_ioldCol * j - 2 + i);
                    }
                }
            }
        }
        m_Cells = NewCells;
        // Records that m_Cells now matches m_iCol.
        m_ioldCol = m_iCol;
    }

    public void UpdateTableRow()
    {
        List<Cell> NewCells = new List<Cell>();
        NewCells.AddRange(m_Cells);

        if (m_iRow != m_ioldRow)
        {
            // In row-major order whole rows sit at the end of the list, so rows are appended or
            // cut from the tail.
            int diff = m_ioldRow - m_iRow;
            if (diff < 0)
            {
                diff = Mathf.Abs(diff);
                for (int i = 0; i < diff; i++)
                {
                    m_Rows.Add(new TableLine());
                }
                // m_iCol new cells are appended for each added row.
                for (int j = 0; j < diff; j++)
                {
                    for (int i = m_iCol - 1; i >= 0; i--)
                    {
                        NewCells.Add(new Cell());
                    }
                }
            }
            else
            {
                for (int i = 0; i < diff; i++)
                {
                    m_Rows.RemoveAt(m_Rows.Count - 1);
                }
                // Example: 3 columns shrinking from 4 rows to 2 gives diff 2, so i runs from 5
                // down to 0 and indices 11 through 6 are destroyed and removed.
                for (int i = diff * m_iCol - 1; i >= 0; i--)
                {
                    DestroyImmediate(NewCells[m_ioldCol * m_iRow + i].m_goSpriteObject);
                    NewCells.RemoveAt(m_ioldCol * m_iRow + i);
                }
            }
        }
        m_ioldRow = m_iRow;
        m_Cells = NewCells;
    }

    void UpdateOffset()
    {
        Vector2 Dimensions = GetDimensions();
        // Offsets shift the grid so the chosen anchor lands on the origin. Example: dimensions
        // (200, -100) with anchor 4 give an offset of (-100, 50, 0), because dim.y is negative.
        switch (m_iAnchorPoint)
        {
            case 0:
                m_v3Offset = Vector3.zero;
                break;

            case 1:
                m_v3Offset.x = -Dimensions.x * 0.5f;
                m_v3Offset.y = 0;
                m_v3Offset.z = 0;
                break;

            case 2:
                m_v3Offset.x = -Dimensions.x;
                m_v3Offset.y = 0;
                m_v3Offset.z = 0;
                break;

            case 3:
                m_v3Offset.x = 0;
                m_v3Offset.y = -Dimensions.y * 0.5f;
                m_v3Offset.z = 0;
                break;

            case 4:
                m_v3Offset.x = -Dimensions.x * 0.5f;
                m_v3Offset.y = -Dimensions.y * 0.5f;
                m_v3Offset.z = 0;
                break;

            case 5:
                m_v3Offset.x = -Dimensions.x;
                m_v3Offset.y = -Dimensions.y * 0.5f;
                m_v3Offset.z = 0;
                break;

            case 6:
                m_v3Offset.x = 0;
                m_v3Offset.y = -Dimensions.y;
                m_v3Offset.z = 0;
                break;

            case 7:
                m_v3Offset.x = -Dimensions.x * 0.5f;
                m_v3Offset.y = -Dimensions.y;
                m_v3Offset.z = 0;
                break;

            case 8:
                m_v3Offset.x = -Dimensions.x;
                m_v3Offset.y = -Dimensions.y;
                m_v3Offset.z = 0;
                break;
            // Any other anchor value leaves the previous offset unchanged.
            default:
                Debug.Log("No clue what to do");
                break;
        }
    }

    public void UpdateUVS()
    {

        // Without a material nothing changes, not even the second UV flags.
        if (m_Mat != null)
        {
            for (int i = 0; i < m_Cells.Count; i++)
            {
                m_Cells[i].m_goSpriteObject.renderer.sharedMaterial = m_Mat;
            }
            // Every cell gets the material first; if the material lacks the named texture
            // property, the method returns before any second UV settings are touched.
            if (!m_Mat.HasProperty(m_sUV2TextureName))
            {
                return;
            }
            Vector2 UV2Dim = new Vector2(m_Mat.GetTexture(m_sUV2TextureName).width, m_Mat.GetTexture(m_sUV2TextureName).height);
            for (int i = 0; i < m_Cells.Count; i++)
            {
                if (m_bUV2)
                {
                    Vector2 mod = new Vector2();
                    mod = new Vector2();
                    Vector2 XandY = GetXY(i);
                    // Rectangles are in texture pixels. Example: a 512-wide texture with m_fWidth
                    // 100 gives 512 * 20 / 100 = 102.4 for a fixed column of 20, and (512 - 512 *
                    // 20 / 100) * 50 / 100 = 204.8 for a 50 percent column when 20 is fixed.
                    if (m_Cols[(int)XandY.x].bPercent)
                    {
                        mod.x = (UV2Dim.x - UV2Dim.x * GetFixedWidth() / m_fWidth) * m_Cols[(int)XandY.x].fSize / 100f;
                    }
                    else
                    {
                        mod.x = (UV2Dim.x) * m_Cols[(int)XandY.x].fSize / m_fWidth;
                    }
                    if (m_Rows[(int)XandY.y].bPercent)
                    {
                        mod.y = (UV2Dim.y - UV2Dim.y * GetFixedHeight() / m_fHeight) * m_Rows[(int)XandY.y].fSize / 100f;
                    }
                    else
                    {
                        mod.y = (UV2Dim.y) * m_Rows[(int)XandY.y].fSize / m_fHeight;
                    }


                    // The rectangle origin sums the texture-space sizes of the preceding columns
                    // and rows, mirroring the position sums in UpdateCells.
                    Vector2 of = new Vector2();
                    for (int k = 0; k < XandY.x; k++)
                    {
                        if (m_Cols[k].bPercent)
                        {
                            of.x += (UV2Dim.x - UV2Dim.x * GetFixedWidth() / m_fWidth) * m_Cols[k].fSize / 100f;
                        }
                        else
                        {
                            of.x += UV2Dim.x * m_Cols[k].fSize / m_fWidth;
                        }
                    }

                    for (int k = 0; k < XandY.y; k++)
                    {
                        if (m_Rows[k].bPercent)
                        {
                            of.y += (UV2Dim.y - UV2Dim.y * GetFixedHeight() / m_fHeight) * m_Rows[k].fSize / 100f;
                        }
                        else
                        {
                            of.y += (UV2Dim.y) * m_Rows[k].fSize / m_fHeight;
                        }
                    }

                    var S = m_Cells[i].m_goSpriteObject.GetComponent<Sprite>();
                    S.m_bUseUV2 = true;
                    S.m_bUV2UseMainTexture = false;
                    S.m_rUV2 = new Rect(of.x, of.y, mod.x , mod.y );
                    S.m_sUV2TextureName = m_sUV2TextureName;
                    S.UpdateMesh();
                }
                else
                {
                    // With m_bUV2 off, each sprite is only told not to use a second UV set.
                    var S = m_Cells[i].m_goSpriteObject.GetComponent<Sprite>();
                    S.m_bUseUV2 = false;
                }
            }
        }
    }
}
