/*
 * Turns mouse-wheel input into list scrolling by moving this object's y by a step and converting
 * that point to a scroll value with the scrollbar's WorldSliderPosToScrollPos.
 */
using UnityEngine;

public class ListControlMouseWheel : MonoBehaviour {
	private bool m_isActiv;
	
	public ListControlScrollbar m_ListControlScrollbar;
	
	public float scrollSpeed = 3;

	void LateUpdate () {
		
		// Scroll input is ignored while the global flag disallows list scrolling, and for an
		// empty list, which has no step.
		if(!RootStart.Instance.ListScrollAllowed || m_ListControlScrollbar.m_ListControl.m_ListElements.Count == 0){
			return;
		}

		if(Input.GetAxis("Mouse ScrollWheel") > 0){			
			
			Vector3 pos = transform.position;
			// The step shrinks as the list grows: speed 3 with 10 elements gives 3 × 15 = 45
			// units.
			pos.y += scrollSpeed*(150f/m_ListControlScrollbar.m_ListControl.m_ListElements.Count);
			
			transform.position = pos;
			
			m_ListControlScrollbar.m_ListControl.m_v2ScrollPosition.y = m_ListControlScrollbar.WorldSliderPosToScrollPos(pos);

		} else if(Input.GetAxis("Mouse ScrollWheel") < 0){

			Vector3 pos = transform.position;			
			pos.y -= scrollSpeed*(150f/m_ListControlScrollbar.m_ListControl.m_ListElements.Count);

			m_ListControlScrollbar.m_ListControl.m_v2ScrollPosition.y = m_ListControlScrollbar.WorldSliderPosToScrollPos(pos);
		}
	}		
}
