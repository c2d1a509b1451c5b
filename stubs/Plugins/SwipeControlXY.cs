// Stand-in for the swipe-scroll component (SwipeControlXY, with the project's m_DragDistanceToScroll):
// no pointer input here, so it only eases smoothValue towards currentValue within 0 and maxValue.
using UnityEngine;

public class SwipeControlXY : MonoBehaviour
{
    public Vector2 currentValue;
    public Vector2 smoothValue;
    public Vector2 startValue;
    public Vector2 maxValue;
    public Vector2 maxSpeed = new Vector2(20, 20);
    public Vector2 pxDistBetweenValues = new Vector2(200, 200);
    public bool skipAutoSetup;
    public bool clickEdgeToSwitch = true;
    public float m_DragDistanceToScroll;

    private Rect m_ActiveArea;

    private void Start()
    {
        if (!skipAutoSetup) Setup();
    }

    public void SetActiveArea(Rect myRect) { m_ActiveArea = myRect; }

    public void Setup()
    {
        smoothValue = currentValue;
        currentValue = startValue;
    }

    private void Update()
    {
        currentValue.x = Mathf.Clamp(currentValue.x, 0, maxValue.x);
        currentValue.y = Mathf.Clamp(currentValue.y, 0, maxValue.y);
        smoothValue.x = Step(smoothValue.x, currentValue.x, maxSpeed.x);
        smoothValue.y = Step(smoothValue.y, currentValue.y, maxSpeed.y);
    }

    private static float Step(float from, float to, float speed)
    {
        float delta = speed * Time.deltaTime;
        return Mathf.Abs(to - from) <= delta ? to : from + Mathf.Sign(to - from) * delta;
    }
}
