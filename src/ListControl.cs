/*
 * Lays out a list of GameObjects inside a ContainerControler: downward from the container's top
 * edge when vertical, rightward from its left edge otherwise, shifted by m_v2ScrollPosition. Add
 * and remove methods keep m_ListElements and the container's clip objects in step, then re-lay out
 * the list and recompute m_fListContentHeight. Update re-lays out every frame, so scroll changes
 * written by other components show up without an explicit call.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(ContainerControler))]
public class ListControl : MonoBehaviour {
	public ContainerControler m_Container;
	/// <summary>
	/// Total length along the list axis: element heights when vertical, widths otherwise, plus the
	/// gaps between them. The scrollbar uses it to size the scroll range.
	/// </summary>
	public float m_fListContentHeight;

	public bool m_bVertical = true;
	public float m_fSpaceing = 10;
	public List<ListElement> m_ListElements = new List<ListElement>();	

	/// <summary>
	/// UpdateList adds this to the layout start point; a larger y moves a vertical list's elements
	/// upward.
	/// </summary>
	public Vector2 m_v2ScrollPosition = Vector2.zero;
	
	void Awake () {
		m_Container = gameObject.GetComponent<ContainerControler>();
	}	
	
	public void AddListElement(GameObject go){
		
		m_ListElements.Add(new ListElement(go));
		
		if(m_Container == null){
			m_Container = gameObject.GetComponent<ContainerControler>();			
		}
		m_Container.AddClipObject(go);

		UpdateList();
		CalcListContentHeight();
	}
	
	public void RemoveListElement(int iIndex){

		m_Container.m_ClipObjects.Remove(m_ListElements[iIndex].goElement);	
		
		if(m_ListElements[iIndex].goElement){
			m_ListElements[iIndex].goElement.transform.parent = null;
		}
		
		if(m_Container == null){
			m_Container = gameObject.GetComponent<ContainerControler>();			
		}
		m_Container.RemoveClipObject(m_ListElements[iIndex].goElement);
		m_ListElements.RemoveAt(iIndex);

		UpdateList();
		CalcListContentHeight();
	}
	
	
	/// <summary>
	/// Removes every entry of go; the index steps back after a removal so the next entry is not
	/// skipped.
	/// </summary>
	public void RemoveListElement(GameObject go){
		
		for(int a = 0; a < m_ListElements.Count; a++){
			if(m_ListElements[a].goElement == go){
				RemoveListElement(a);
				a--;
			}
		}
	}
	
	public void RemoveListElementAndDestroy(int iIndex){
		
		m_Container.m_ClipObjects.Remove(m_ListElements[iIndex].goElement);
		Destroy(m_ListElements[iIndex].goElement);
		m_ListElements.RemoveAt(iIndex);

		UpdateList();
		CalcListContentHeight();
	}
	
	public void RemoveListElementAndDestroy(GameObject go){

		// Walks backward so that removals do not shift entries that have not been checked yet.
		for(int a = (m_ListElements.Count-1); a >= 0; a--){
			if(m_ListElements[a].goElement == go){
				RemoveListElementAndDestroy(a);
			}
		}
	}
	public void CalcListContentHeight(){
		
		float fHeight = 0;
		
		for(int a = 0; a < m_ListElements.Count; a++){
			if(m_bVertical){
				fHeight += m_ListElements[a].fHeight;
			} else {
				fHeight += m_ListElements[a].fWidth;
			}
		}
		
		// Gaps sit only between elements. Three elements of height 20 with spacing 10 give 60 + 20
		// = 80; an empty list yields minus one spacing.
		fHeight += m_fSpaceing*(m_ListElements.Count-1);
		m_fListContentHeight = fHeight;
	}
	
	[ContextMenu("init")]
	public void InitListElements(){
		
		for(int a = 0; a < m_ListElements.Count; a++){
			m_ListElements[a].CheckElementSize();
		}
	}

	void Update () {
		UpdateList();
	}

	public void UpdateSizes(){
		
		for(int a = 0; a < m_ListElements.Count; a++){
			m_ListElements[a].CheckElementSize();
		}
		
		CalcListContentHeight();
	}

	public void UpdateList(){
		
		if(m_Container == null){
			m_Container = gameObject.GetComponent<ContainerControler>();		
		}
		Vector3 v3Pos;
		
		if(m_bVertical){
			// The cursor starts at the container's top edge, is raised by scroll y and shifted by
			// scroll x, and is brought into list space by the container offset.
			v3Pos = (((m_Container.m_Size.y*0.5f)+m_v2ScrollPosition.y)*Vector3.up)+m_v2ScrollPosition.x*Vector3.right;
			v3Pos -= m_Container.m_Offset;
		} else {
			v3Pos = (((-m_Container.m_Size.x*0.5f)+m_v2ScrollPosition.x)*Vector3.right)+m_v2ScrollPosition.y*Vector3.up;
			v3Pos -= m_Container.m_Offset;
		}
		
		for(int a = 0; a < m_ListElements.Count; a++){
			
			// Elements are parented here so that the localPositions set below are measured in this
			// list's space.
			if(m_ListElements[a].goElement.transform.parent != transform){
				m_ListElements[a].goElement.transform.parent = transform;
			}
			
			if(m_bVertical){
				CalcVerticalPosition(ref v3Pos, a);
				continue;
			} else {
				CalcHorizontalPosition(ref v3Pos, a);
				continue;
			}
		}
	}
	/// <summary>
	/// v3Pos is a cursor at the lower edge of the previous element. Each centre goes half its
	/// height below the cursor, plus one spacing after the first element, and the cursor then moves
	/// to this element's lower edge. With cursor 50 and height 20, the first centre is 40 and the
	/// cursor becomes 30; the next centre is 10 and the cursor becomes 0.
	/// </summary>
	private void CalcVerticalPosition(ref Vector3 v3Pos, int iIndex){
		
		if(iIndex == 0){
			
			m_ListElements[iIndex].goElement.transform.localPosition = v3Pos-m_ListElements[iIndex].v3Offset - new Vector3(0, m_ListElements[iIndex].fHeight*0.5f,0);
		} else {
			m_ListElements[iIndex].goElement.transform.localPosition = v3Pos-m_ListElements[iIndex].v3Offset - new Vector3(0,((m_ListElements[iIndex].fHeight*0.5f)+m_fSpaceing),0);
		}
		
		v3Pos = m_ListElements[iIndex].goElement.transform.localPosition - new Vector3(0,m_ListElements[iIndex].fHeight*0.5f,0)+m_ListElements[iIndex].v3Offset;
	}
	
	/// <summary>
	/// Mirrors the vertical case, moving rightward: the centre goes half a width right of the
	/// cursor (plus spacing after the first), and the cursor then advances to the element's right
	/// edge.
	/// </summary>
	private void CalcHorizontalPosition(ref Vector3 v3Pos, int iIndex){
		if(iIndex == 0){			
			m_ListElements[iIndex].goElement.transform.localPosition = v3Pos - m_ListElements[iIndex].v3Offset+new Vector3((m_ListElements[iIndex].fWidth*0.5f),0,0);
		} else {
			m_ListElements[iIndex].goElement.transform.localPosition = v3Pos - m_ListElements[iIndex].v3Offset+new Vector3((m_ListElements[iIndex].fWidth*0.5f+m_fSpaceing),0,0);
		}
		
		v3Pos = m_ListElements[iIndex].goElement.transform.localPosition+new Vector3((m_ListElements[iIndex].fWidth*0.5f),0,0)+m_ListElements[iIndex].v3Offset;
	}
}
