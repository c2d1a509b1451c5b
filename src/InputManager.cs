using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Basic input manager. Checks for input and invokes 
/// input events. Has to be on a camera.
/// </summary>
public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Main Camera for this scene
	/// </summary>
	[SerializeField]
	Camera m_MainCamera;

	/// <summary>
	/// Holds the InputManager that ran Awake most recently. It is null until one has run.
	/// </summary>
	internal static InputManager Instance
	{
		get { return _instance; }
	}

	static InputManager _instance = null;

	/// <summary>
	/// One tracked press: the transform that was hit, the touch that hit it, and that object's
	/// control.
	/// </summary>
	struct TouchInput
	{
		internal Transform m_TouchedObject;
		internal Touch m_Touch;
		internal InputControl m_InputControl;
	}

	/// <summary>
	/// Static, so it switches input off for every instance. While false, OnGUI returns before any
	/// raycast.
	/// </summary>
	internal static bool m_InputEnabled = true;
	/// <summary>
	/// Only one mouse press is tracked at a time. It is set when a press hits a control and cleared
	/// on every release.
	/// </summary>
	bool m_pressed = false;
	bool m_touchEndHandled = false;
	bool m_found = false;
	RaycastHit m_raycastHit;

	List<TouchInput> m_hittedObjects = new List<TouchInput>(5);
	/// <summary>
	/// Transforms hit by any touch in the current frame. Entries in m_hittedObjects missing from
	/// here get OnMouseExit.
	/// </summary>
	List<Transform> m_newHittedObjects = new List<Transform>();

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		_instance = this;
		// Falls back to a Camera on this same GameObject.
		if (m_MainCamera == null)
		{
			m_MainCamera = transform.GetComponent<Camera>();
			if (m_MainCamera == null)
			{
				Debug.LogError("InputManager: No camera given for input!");
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void OnGUI()
	{
		if (m_InputEnabled == false)
			return;

		// On iPhone and Android players no mouse events are handled here.
		if (Application.platform != RuntimePlatform.IPhonePlayer &&
		   Application.platform != RuntimePlatform.Android)
			UpdateEditorInput();
	}

	/// <summary>
	/// On iPhone and Android players touches are handled once a frame.
	/// </summary>
	public void Update()
	{
		if (m_InputEnabled && (Application.platform == RuntimePlatform.IPhonePlayer ||
		   Application.platform == RuntimePlatform.Android))
			UpdateIOsInput();
	}

	/// <summary>
	/// Updates the editor input.
	/// </summary>
	void UpdateEditorInput()
	{
		Event currentEvent = Event.current;
		if (currentEvent != null)
		{
			if (currentEvent.type == EventType.MouseDown)
			{
				// Reset first so that a missed ray leaves collider null instead of keeping the
				// previous hit.
				m_raycastHit = new RaycastHit();
				Physics.Raycast(m_MainCamera.ScreenPointToRay(Input.mousePosition), out m_raycastHit, Mathf.Infinity);
				if (m_raycastHit.collider != null)
				{
					if (m_pressed == false)
					{
						InputControl control = m_raycastHit.transform.GetComponent<InputControl>();
						if (control != null)
						{
							m_pressed = true;
							TouchInput ti;
							ti.m_TouchedObject = m_raycastHit.transform;
							ti.m_Touch = new Touch();
							ti.m_InputControl = control;
							m_hittedObjects.Add(ti);
						}
					}
				}
			}
			else if (currentEvent.type == EventType.MouseUp)
			{
				m_raycastHit = new RaycastHit();
				Physics.Raycast(m_MainCamera.ScreenPointToRay(Input.mousePosition), out m_raycastHit, Mathf.Infinity);
				if (m_hittedObjects.Count > 0)
				{
					// A release over a tracked object drops the first entry before cleanup, so
					// that entry gets no OnMouseExit. Cleanup then empties the list on every
					// release.
					InputControl c = CheckIfObjectHadBeenTouchedBefore(m_raycastHit);
					if (c != null)
					{
						InputControl control = m_hittedObjects[0].m_TouchedObject.GetComponent<InputControl>();
						if (control != null)
						{
							m_hittedObjects.RemoveAt(0);
						}
					}
				}

				m_pressed = false;
				CleanupHittedObjects();
			}
		}
	}

	/// <summary>
	/// Updates the io os input.
	/// </summary>
	void UpdateIOsInput()
	{
		if (Input.touchCount > 0)
		{
			m_newHittedObjects.Clear();
			m_touchEndHandled = false;
			m_found = false;
			foreach (Touch t in Input.touches)
			{
                m_raycastHit = new RaycastHit();
				// A touch that is not ending counts as handled, so the end fallback below is
				// skipped. An Ended touch stays unhandled until some control receives
				// OnMouseUpAsButton.
				m_touchEndHandled = true;
				if (t.phase == TouchPhase.Ended)
				{
					m_touchEndHandled = false;
				}
				if (Physics.Raycast(m_MainCamera.ScreenPointToRay(t.position), out m_raycastHit, Mathf.Infinity))
				{
					m_newHittedObjects.Add(m_raycastHit.transform);
					m_found = CheckIfObjectHadBeenTouchedBefore(m_raycastHit) != null;
					if (m_found == false)
					{
						HandleInputOnNewObject(ref m_touchEndHandled, ref m_raycastHit, t);
					}
					else
					{
						HandleInputOnOldObject(ref m_touchEndHandled, ref m_raycastHit, t);
					}

				}
				// An ended touch whose ray reached no control falls back to the controls tracked
				// under the same fingerId.
				if ((t.phase == TouchPhase.Ended) && (m_touchEndHandled == false))
				{
					HandleInputEndOnUnhittedObjects(ref m_touchEndHandled, t);
				}
			}
			// Walks backwards because entry i may be removed.
			for (int i = m_hittedObjects.Count - 1; i >= 0; --i)
			{
				HandleInputOnUnhittedObjects(m_newHittedObjects, i);
			}
		}
		else if (m_hittedObjects.Count > 0)
		{
			// With no fingers down, every tracked object is released.
			CleanupHittedObjects();
		}
	}

	/// <summary>
	/// Cleanups the hit objects.
	/// </summary>
	void CleanupHittedObjects()
	{
		foreach (var hit in m_hittedObjects)
		{
			// Unity's null check also skips objects destroyed since they were tracked.
			if (hit.m_TouchedObject != null && hit.m_InputControl != null)
			{
				hit.m_InputControl.OnMouseExit();
			}
		}
		m_hittedObjects.Clear();
	}

	/// <summary>
	/// Handles the input on unhitted objects.
	/// </summary>
	/// <param name="newHittedObjects">New hitted objects.</param>
	/// <param name="i">The index.</param>
	void HandleInputOnUnhittedObjects(List<Transform> newHittedObjects, int i)
	{
		// The object was hit by no touch this frame.
		if (newHittedObjects.Contains(m_hittedObjects[i].m_TouchedObject) == false)
		{
			if (m_hittedObjects[i].m_InputControl != null)
			{
				m_hittedObjects[i].m_InputControl.OnMouseExit();
				m_hittedObjects.Remove(m_hittedObjects[i]);
			}
		}
	}

	/// <summary>
	/// Handles the input end on unhitted objects.
	/// </summary>
	/// <param name="bTouchEndHandled">If set to <c>true</c> b touch end handled.</param>
	/// <param name="t">The touch.</param>
	void HandleInputEndOnUnhittedObjects(ref bool bTouchEndHandled, Touch t)
	{
		foreach (var hit in m_hittedObjects)
		{
			if (hit.m_Touch.fingerId == t.fingerId)
			{
				if (hit.m_InputControl != null)
				{
					hit.m_InputControl.OnMouseUpAsButton();
					bTouchEndHandled = true;
				}
			}
		}
	}

	/// <summary>
	/// Handles the input on old object.
	/// </summary>
	/// <param name="bTouchEndHandled">If set to <c>true</c> b touch end handled.</param>
	/// <param name="hit">The hit.</param>
	/// <param name="t">The touch.</param>
	static void HandleInputOnOldObject(ref bool bTouchEndHandled, ref RaycastHit hit, Touch t)
	{
		// Only the end of a touch triggers anything on an object already tracked.
		if (t.phase == TouchPhase.Ended)
		{
			InputControl control = hit.transform.GetComponent<InputControl>();
			if (control != null)
			{
				control.OnMouseUpAsButton();
				bTouchEndHandled = true;
			}
		}
	}

	/// <summary>
	/// Handles the input on new object.
	/// </summary>
	/// <param name="bTouchEndHandled">If set to <c>true</c> b touch end handled.</param>
	/// <param name="hit">The hit.</param>
	/// <param name="t">The touch.</param>
	void HandleInputOnNewObject(ref bool bTouchEndHandled, ref RaycastHit hit, Touch t)
	{
        InputControl control = hit.transform.GetComponent<InputControl>();
        if (control != null)
        {
            // Ended sends a click, Began sends a press, and any other phase means the finger moved
            // onto it. In every case the object is tracked afterwards.
            if (t.phase == TouchPhase.Ended)
            {
                control.OnMouseUpAsButton();
                bTouchEndHandled = true;
            }
            else if (t.phase == TouchPhase.Began)
            {
                control.OnMouseDown();
            }
            else
            {
                control.OnMouseEnter();
            }
            TouchInput ti;
            ti.m_InputControl = control;
            ti.m_TouchedObject = hit.transform;
            ti.m_Touch = t;
            m_hittedObjects.Add(ti);
        }
    }

    /// <summary>
    /// Checks if object had been touched before.
    /// </summary>
    /// <returns>The input control of the object if it had been touched before; otherwise, <c>null</c>.</returns>
    /// <param name="hit">The raycast hit.</param>
    InputControl CheckIfObjectHadBeenTouchedBefore(RaycastHit hit)
	{
		// Returns the control of the first entry whose transform matches.
		foreach (var rch in m_hittedObjects)
		{
			if (rch.m_TouchedObject == hit.transform)
			{
				return rch.m_InputControl;
			}
		}
		return null;
	}
}
