/*
 * Lets the mouse wheel step the world map's vertical swipe target one stage at a time. A step
 * happens only when the map is in the WorldMap state and no tutorial, dialogue or popup is open.
 * After a step, further wheel input is ignored until the smoothed value reaches the new target.
 * The maximum speed is then set to 5, and it stays 2000 whenever the map is idle with no step
 * taken.
 */
using System;
using UnityEngine;

public class WorldMapWheelControl : MonoBehaviour
{
    // reference to a smooth swipe control that should be controlled
    public WorldMapControl m_worldMapControl;

    /// <summary>
    /// Set from the moment of a wheel step until smoothing catches up; while it is set, each frame
    /// only checks for arrival.
    /// </summary>
    private bool m_isScrolling;

    private int m_nextStageAfterScroll;

    private void LateUpdate()
    {
        if (!m_isScrolling)
        {
            if (DIContainer.GetGameComponentService().Get<WorldMapControl>().m_worldMapState == WorldMapState.WorldMap
                && !TutorialManager.IsTutorialActive
                && !CharacterDialogueMgr.IsDialogueActive
                && !RootStart.Instance.IsAnyPopUpOpen())
            {

                // The target stays within 0 to maxValue.y. For example, with maxValue.y 3 and
                // currentValue.y 3, the test 4 <= 3 fails, so there is no step.
                if (Input.GetAxis("Mouse ScrollWheel") > 0f && m_worldMapControl.swipeControlXY.currentValue.y + 1 <= m_worldMapControl.swipeControlXY.maxValue.y)
                {
                    m_worldMapControl.swipeControlXY.currentValue.y++;
                    m_isScrolling = true;
                }
                else if (Input.GetAxis("Mouse ScrollWheel") < 0f && m_worldMapControl.swipeControlXY.currentValue.y - 1 >= 0f)
                {
                    m_worldMapControl.swipeControlXY.currentValue.y--;
                    m_isScrolling = true;
                }
                else
                    m_worldMapControl.swipeControlXY.maxSpeed.y = 2000;
            }
        }
        else
        {
            // Convert.ToInt32 rounds to the nearest integer, so arrival means being within about
            // 0.05. For example, smoothValue.y 2.96 gives 29.6, which rounds to 30 and matches a
            // target of 3 times 10.
            if (Convert.ToInt32(m_worldMapControl.swipeControlXY.smoothValue.y * 10) == (m_worldMapControl.swipeControlXY.currentValue.y * 10))
            {
                m_isScrolling = false;
                m_worldMapControl.swipeControlXY.maxSpeed.y = 5;
            }
        }
    }
}
