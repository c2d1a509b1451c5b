/*
 * Drives a ListControl's scroll position from a slider, two arrows and a background, and places
 * the slider to match the scroll. Each Update checks whether the content exceeds the container
 * along the list axis. If it does not, scroll is reset to 0 and the bar is hidden or faded. While
 * the bar is active, scroll is clamped to the overflow, the slider is moved, and mouse input is
 * handled: a raycast picks the part that was pressed, the slider starts a drag, the arrows step,
 * and the background jumps. Slider positions and scroll values convert through a track centred on
 * the container offset.
 */
using UnityEngine;

public class ListControlScrollbar : MonoBehaviour {
	
	public GameObject m_goArrowUp;
	public GameObject m_goArrowDown;
	public GameObject m_goSlider;
	public GameObject m_goBackGround;
	
	private bool m_bScrollbarDrag;
	
	/// <summary>
	/// The background size minus the slider size, set in Awake, is the track length. It keeps the
	/// slider's centre inside the background at both ends.
	/// </summary>
	private Vector3 m_BackgroundSize = Vector3.zero;
	private Vector3 m_SliderSize = Vector3.zero;
	
	private bool m_State = true;
	public float m_FadeStrength = 0.4f;
	
	public bool m_BlankOut;
	
	internal ListControl m_ListControl;
	
	void Awake () {
		m_ListControl = gameObject.GetComponent<ListControl>();
		
		if(m_goSlider != null){
			m_SliderSize = ObjectSizeCalulator.CalcObjectSize(m_goSlider);
		}
		
		if(m_goBackGround != null){
			m_BackgroundSize = ObjectSizeCalulator.CalcObjectSize(m_goBackGround)-m_SliderSize;
		}
		
		SetActiveStateOfScrollbar(m_State);
	}
	void Update () {
		
		CheckIfScrollbarIsNeeded();

		if(m_State){
			UpdateSlider();
			CatchInput();
		}
	}
	
	/// <summary>
	/// Pulls scroll back to the current overflow when the content has shrunk, for example after a
	/// removal, before placing the slider.
	/// </summary>
	private void UpdateSlider(){
			
		if(m_ListControl.m_bVertical){
			if(m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y < m_ListControl.m_v2ScrollPosition.y){
				m_ListControl.m_v2ScrollPosition.y = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y;
			}
		}else {
			if(m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x < m_ListControl.m_v2ScrollPosition.x){
				m_ListControl.m_v2ScrollPosition.x = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x;
			}
		}
			
		if(m_ListControl.m_bVertical){
			m_goSlider.transform.localPosition = ScrollSliderPosToWorldPos(m_ListControl.m_v2ScrollPosition.y);
		} else {
			m_goSlider.transform.localPosition = ScrollSliderPosToWorldPos(m_ListControl.m_v2ScrollPosition.x);
		}
	}
	
	/// <summary>
	/// Content that fits needs no scrolling, so scroll on that axis is forced to 0.
	/// </summary>
	private void CheckIfScrollbarIsNeeded(){
		bool NewState = true;

		if(m_ListControl.m_bVertical){
			if(m_ListControl.m_fListContentHeight > m_ListControl.m_Container.m_Size.y){
				NewState = true;
			} else {
				NewState = false;
				m_ListControl.m_v2ScrollPosition.y = 0;
			}
		} else {
			if(m_ListControl.m_fListContentHeight > m_ListControl.m_Container.m_Size.x){
				NewState = true;
			} else {
				NewState = false;
				m_ListControl.m_v2ScrollPosition.x = 0;
			}			
		}
		
		// Parts are only toggled on a change, which avoids rewriting materials every frame.
		if(m_State != NewState){
			SetActiveStateOfScrollbar(NewState);
		}
	}
	
	/// <summary>
	/// With m_BlankOut, the arrows and background are activated or deactivated; otherwise they stay
	/// visible and are faded. The slider is switched on or off either way.
	/// </summary>
	private void SetActiveStateOfScrollbar(bool State){
		
		m_State = State;
		
		if(m_goArrowUp != null){
			
			if(m_BlankOut){
				
				m_goArrowUp.SetActiveRecursively(State);
				
			} else {
				
				SetDisabledStateOfScrollbar(State, m_goArrowUp);
			}
		}
		
		if(m_goArrowDown != null){
			if(m_BlankOut){
				
				m_goArrowDown.SetActiveRecursively(State);
				
			} else {
				
				SetDisabledStateOfScrollbar(State, m_goArrowDown);
			}			
		}
		
		if(m_goBackGround != null){
			if(m_BlankOut){
				
				m_goBackGround.SetActiveRecursively(State);
				
			} else {
				
				SetDisabledStateOfScrollbar(State, m_goBackGround);
			}
		}
		
		if(m_goSlider != null){
			m_goSlider.SetActiveRecursively(State);
		}
	}
	
	/// <summary>
	/// Keeps each renderer's colour and sets only alpha, to 1 when active or to m_FadeStrength when
	/// inactive. Renderer.material gives each renderer its own instance, so shared materials are
	/// left alone.
	/// </summary>
	private void SetDisabledStateOfScrollbar(bool State, GameObject go){
		
		Renderer[] Renderers = go.GetComponentsInChildren<Renderer>();
		
		for(int a = 0; a < Renderers.Length; a++){
			if(State){
				Renderers[a].material.color = new Color(Renderers[a].material.color.r, Renderers[a].material.color.g, Renderers[a].material.color.b, 1f);
			} else {
				Renderers[a].material.color = new Color(Renderers[a].material.color.r, Renderers[a].material.color.g, Renderers[a].material.color.b, m_FadeStrength);
			}
		}
	}
	
	/// <summary>
	/// Handles one mouse phase per frame. A press acts on the part under the pointer, holding the
	/// button keeps dragging if the press hit the slider, and release ends the drag.
	/// </summary>
	private void CatchInput(){
		
		if(!m_State){
			return;
		}
		
		if(Input.GetMouseButtonDown(0)){
			
			GameObject go = GetScreenObject();
			
			if(go == null){
				return;
			}
			
			if(go == m_goSlider){				
				m_bScrollbarDrag = true;
			} else if(go == m_goArrowUp) {
					
				if(m_ListControl.m_bVertical){
					
					// Arrows step by a tenth of the overflow: content 400 in a 200 container moves
					// 20.
					m_ListControl.m_v2ScrollPosition.y -= (m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y)*0.1f;
					
				} else {
					
					m_ListControl.m_v2ScrollPosition.x += (m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x)*0.1f;	
					
				}
				
			} else if(go == m_goArrowDown){
				
				if(m_ListControl.m_bVertical){
					
					m_ListControl.m_v2ScrollPosition.y += (m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y)*0.1f;
					
				} else {
					
					m_ListControl.m_v2ScrollPosition.x -= (m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x)*0.1f;	
					
				}
				
			} else if(go == m_goBackGround){
				// The ray origin serves as the pointer's world point, and the click jumps scroll
				// to the matching track position.
				Vector3 pos = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
					
				
				if(m_ListControl.m_bVertical){
					
					m_ListControl.m_v2ScrollPosition.y = WorldSliderPosToScrollPos(pos);
					
				} else {
					
					m_ListControl.m_v2ScrollPosition.x = WorldSliderPosToScrollPos(pos);
					
				}
			}
			
			
			
			// Clamp after any click so the scroll stays within 0 to overflow, the range the slider
			// maps and drags.
			if(m_ListControl.m_bVertical){
				if(m_ListControl.m_fListContentHeight < m_ListControl.m_Container.m_Size.y){
					m_ListControl.m_v2ScrollPosition.y = 0;
				} else{
					
					if(m_ListControl.m_v2ScrollPosition.y < 0){
						m_ListControl.m_v2ScrollPosition.y = 0;
					}
					
					if(m_ListControl.m_v2ScrollPosition.y > m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y){
						m_ListControl.m_v2ScrollPosition.y = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y;
					}					
				}
			}else {
				if(m_ListControl.m_fListContentHeight < m_ListControl.m_Container.m_Size.x){
					m_ListControl.m_v2ScrollPosition.x = 0;
				} else{
					
					if(m_ListControl.m_v2ScrollPosition.x < 0){
						m_ListControl.m_v2ScrollPosition.x = 0;
					}
					
					if(m_ListControl.m_v2ScrollPosition.x > m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x){
						m_ListControl.m_v2ScrollPosition.x = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x;
					}					
				}
			}
			
		} else if(Input.GetMouseButton(0)){
			
			// Drag follows the pointer every frame and clamps to 0 through the overflow, like the
			// press branch.
			if(m_bScrollbarDrag){			
				
				if(m_ListControl.m_bVertical){
				
					Vector3 pos = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
					
					m_ListControl.m_v2ScrollPosition.y = WorldSliderPosToScrollPos(pos);
					
					if(m_ListControl.m_v2ScrollPosition.y < 0){
						m_ListControl.m_v2ScrollPosition.y = 0;
					}
					
					if(m_ListControl.m_v2ScrollPosition.y > m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y){
						m_ListControl.m_v2ScrollPosition.y = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y;
					}
						
				} else {

					Vector3 pos = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
					
					m_ListControl.m_v2ScrollPosition.x = WorldSliderPosToScrollPos(pos);
	
					if(m_ListControl.m_v2ScrollPosition.x < 0){
						m_ListControl.m_v2ScrollPosition.x = 0;
					}
					
					if(m_ListControl.m_v2ScrollPosition.x > m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x){
						m_ListControl.m_v2ScrollPosition.x = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x;
					}
						
				}
			}
			
		} else if(Input.GetMouseButtonUp(0)){
			m_bScrollbarDrag = false;
		}
	}
	
	/// <summary>
	/// Returns the first collider hit within 2000 units along the pointer ray, or null if nothing
	/// is hit.
	/// </summary>
	private GameObject GetScreenObject(){
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		Debug.DrawRay( ray.origin, ray.direction); 
		
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Raycast(ray.origin, ray.direction, out hit, 2000)){
			return hit.collider.gameObject;
		}
		return null;
	}
	
	/// <summary>
	/// Maps scroll to a slider position. The fraction is scroll divided by the overflow, clamped to
	/// 0–1; the position is max minus track × fraction, so scroll 0 sits at max. With a track from
	/// -50 to 50, overflow 200 and scroll 50: 0.25 gives 25. A negative overflow is replaced by 1.
	/// </summary>
	private Vector3 ScrollSliderPosToWorldPos(float ScrollPos){
		
		float PositionMax;
		
		float PositionMin;
		
		float SliderMinMaxDif;
		
		Vector3 Position = m_goSlider.transform.localPosition;
		
		float PosInPercent;
		
		float Off;
		
		if(m_ListControl.m_bVertical){
			PositionMax = m_BackgroundSize.y*0.5f+m_ListControl.m_Container.m_Offset.y;
			PositionMin = -m_BackgroundSize.y*0.5f+m_ListControl.m_Container.m_Offset.y;
			Off = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y;
			if(Off < 0){Off = 1;}
			PosInPercent = m_ListControl.m_v2ScrollPosition.y/Off;
		} else {
			PositionMax = m_BackgroundSize.x*0.5f+m_ListControl.m_Container.m_Offset.x;
			PositionMin = -m_BackgroundSize.x*0.5f+m_ListControl.m_Container.m_Offset.x;
			Off = m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x;
			if(Off < 0){Off = 1;}
			PosInPercent = m_ListControl.m_v2ScrollPosition.x/Off;
		}
		
		if(PosInPercent > 1){
			PosInPercent = 1;
		} else if(PosInPercent < 0){
			PosInPercent = 0;
		}
		
		// Both branches give the distance from min to max: when the signs match they subtract
		// magnitudes, and when they differ they add them.
		if(Mathf.Sign(PositionMax) == Mathf.Sign(PositionMin)){
			
			SliderMinMaxDif = Mathf.Abs(Mathf.Abs(PositionMax) - Mathf.Abs(PositionMin));
		}else {
			SliderMinMaxDif = Mathf.Abs(Mathf.Abs(PositionMax) + Mathf.Abs(PositionMin));			
		}
		
		if(m_ListControl.m_bVertical){
			Position.y = (PositionMax-(SliderMinMaxDif*PosInPercent));
		} else {
			Position.x = (PositionMax-(SliderMinMaxDif*PosInPercent));
		}
		return Position;
	}
	
	/// <summary>
	/// Inverse of ScrollSliderPosToWorldPos, and the result is not clamped here. With min -50,
	/// track 100 and overflow 200, a point at y 25 gives 75/100 = 0.75, inverted to 0.25, which
	/// becomes scroll 50.
	/// </summary>
	internal float WorldSliderPosToScrollPos(Vector3 WorldPos){
		
		
		float Pos;
		float PositionMax;
		float PositionMin;
		float SliderMinMaxDif;
		
		if(m_ListControl.m_bVertical){
			PositionMin = -m_BackgroundSize.y*0.5f+m_ListControl.m_Container.m_Offset.y;
			PositionMax = m_BackgroundSize.y*0.5f+m_ListControl.m_Container.m_Offset.y;
		} else {
			PositionMin = -m_BackgroundSize.x*0.5f+m_ListControl.m_Container.m_Offset.x;
			PositionMax = m_BackgroundSize.x*0.5f+m_ListControl.m_Container.m_Offset.x;
		}
		
		if(Mathf.Sign(PositionMin) == Mathf.Sign(PositionMax)){
			SliderMinMaxDif = Mathf.Abs(Mathf.Abs(PositionMin) - Mathf.Abs(PositionMax));
		}else {
			SliderMinMaxDif = Mathf.Abs(Mathf.Abs(PositionMin) + Mathf.Abs(PositionMax));			
		}
		
		// Subtracts every ancestor's localPosition from the point so it is compared in the
		// slider's local space.
		for(Transform T = m_goSlider.transform.parent; T != null; T = T.transform.parent){
			WorldPos -= T.localPosition;
		}		
		
		if(m_ListControl.m_bVertical){
			Pos = -(PositionMin-WorldPos.y)/SliderMinMaxDif;			
		} else {
			Pos = -(PositionMin-WorldPos.x)/SliderMinMaxDif;
		}
		
		// Inverted so that the track's max end maps to scroll 0, matching
		// ScrollSliderPosToWorldPos.
		Pos = 1-Pos;
		
		if(m_ListControl.m_bVertical){
			return Pos*(m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.y);
		} else {
			return Pos*(m_ListControl.m_fListContentHeight - m_ListControl.m_Container.m_Size.x);
		}
	}
}
