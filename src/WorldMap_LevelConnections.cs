using System.Collections.Generic;
using UnityEngine;

public class WorldMap_LevelConnections : MonoBehaviour
{
    /// <summary>
    /// contains transform 
    /// </summary>	
    public iTweenPath path;

    /// <summary>
    /// The object wich is placed on the path in order to run on it
    /// </summary>	
    public Transform stageDot;

    /// <summary>
    /// list of vectors that are reachable by stageLocater.
    /// </summary>	
    [SerializeField]
    private List<Transform> pathPoints;

    /// <summary>
    /// Padding offset of points
    /// </summary>	
    public float offset;

    /// <summary>
    /// The level to unlock path.
    /// </summary>		
    public StateManager LevelToUnlockPath;
    private int m_iPos;

    public bool initialized = false;

    public void Start() { }

    /// <summary>
    /// Fills the path with dots spaced about offset apart, e.g. length 10 and offset 2 give 5 steps
    /// and so 6 dots.
    /// </summary>
    public void UpdatePath()
    {
        float pathLength = iTween.PathLength(path.nodes.ToArray());
        // Truncated, so a leftover shorter than offset is absorbed into the spacing of the others.
        int pointsCount = (int)(pathLength / offset);
        SetPointsOnPath(pointsCount);
    }

    private void SetPointsOnPath(int count)
    {
        if (pathPoints != null)
        {
            List<GameObject> toDestroy = new List<GameObject>();
            // Destroyed right away rather than at frame end, so old dots are gone before the new
            // ones are placed.
            foreach (Transform child in pathPoints)
                toDestroy.Add(child.gameObject);
            pathPoints.Clear();

            for (int i = 0; i < toDestroy.Count; i++)
                DestroyImmediate(toDestroy[i]);
        }

        // count + 1 dots, so both ends of the path get one.
        for (int i = 0; i < count + 1; i++)
        {
            Transform stageLocator = (Transform)Instantiate(stageDot);
            stageLocator.transform.parent = LevelToUnlockPath.transform;
            pathPoints.Add(stageLocator);
        }
        foreach (Transform level in pathPoints)
        {
            // Places dot i at fraction i/count along the path, from 0 at the start to 1 at the
            // end; a path shorter than offset gets its one dot at the start.
            iTween.PutOnPath(level.gameObject, path.nodes.ToArray(), count == 0 ? 0f : 1f / count * m_iPos);
            m_iPos++;
        }
        // Reset so the next rebuild starts placing from the path start again.
        m_iPos = 0;
    }

    private void SetDotColor()
    {
        foreach (Transform dot in pathPoints)
        {
            StateManager stateManager = dot.GetComponent<StateManager>();
            if (LevelToUnlockPath.IsCurrentStateActive("LevelStageStates", "Unlocked"))
            {
                stateManager.ChangeState("StageDotStates", "Unlocked");
            }
        }
    }

    private void Update()
    { }
}
