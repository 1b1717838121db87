/*
 * Keeps static per-frame input values that one component updates in Update. Panning turns mouse
 * movement between frames into a screen delta and a smoothed world-space delta. Pinching tracks
 * the distance between two touches. With no touches, the scroll wheel drives pinchDelta. Instance
 * creates a host GameObject when none exists, and the static values change only while that
 * component's Update runs.
 */
using UnityEngine;

public class VXInput : MonoBehaviour
{
	/// <summary>
	/// Lerp factor for worldMouseDelta: 1 uses this frame's delta directly, 0 keeps the previous
	/// value.
	/// </summary>
	public static float panningSensitivity;
	
	static Vector3 lastMousePosition = Vector3.zero;
	static float lastPinch = 0;
	
	static float m_pinch = 0;
	static float m_pinchDelta = 0;
	static Vector3 m_mouseDelta = Vector3.zero;
	static Vector3 m_worldMouseDelta = Vector3.zero;
		
	public static float pinch { get { return m_pinch; } }
	public static float pinchDelta { get { return m_pinchDelta; } }
	public static Vector3 mouseDelta { get { return m_mouseDelta; } }
	public static Vector3 worldMouseDelta { get { return m_worldMouseDelta; } }
		
	// singleton
	static VXInput instance = null;
	public static VXInput Instance
	{
		get
		{
			if (instance == null)
			{
				// auto create it
				GameObject go = new GameObject("VXInput");
				instance = go.AddComponent<VXInput>();
			}
			return instance;
		}
	}
	
	public static bool IsPanning
	{
		get
		{
			// Panning needs Fire1 held and at most one touch, so a two-finger gesture is not
			// treated as a pan.
			return Input.GetButton("Fire1") && Input.touches.Length <= 1;	
		}
	}
	
	public static bool IsPinching
	{
		get
		{
			return Input.touches.Length == 2 && Input.GetTouch(0).phase != TouchPhase.Ended
					&& Input.GetTouch(1).phase != TouchPhase.Ended;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		lastMousePosition = Input.mousePosition;
	}
	
	void Update()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			// panning just begun
			m_worldMouseDelta = Vector3.zero;
			m_mouseDelta = Vector3.zero;
			lastMousePosition = Input.mousePosition;
		}
		
		if (IsPanning)
		{
			// Both points are projected at the camera's distance from z = 0, so the world delta is
			// measured on that plane.
			float distance = Mathf.Abs(Camera.main.transform.position.z);
			Vector3 v1 = Camera.main.ScreenToWorldPoint(lastMousePosition + Vector3.forward * distance);
			Vector3 v2 = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * distance);
			m_worldMouseDelta = Vector3.Lerp(m_worldMouseDelta, v2 - v1, panningSensitivity);
			
			m_mouseDelta = Input.mousePosition - lastMousePosition;
			lastMousePosition = Input.mousePosition;
		}
		
		if (Input.touches.Length == 2)
		{
			Touch t1 = Input.GetTouch(0);
			Touch t2 = Input.GetTouch(1);

			// A new touch sets this flag so the next Moved frame reports zero delta. lastPinch may
			// be 0 or stale, so fingers 300 px apart would otherwise report a jump of 300.
			if (t1.phase == TouchPhase.Began || t2.phase == TouchPhase.Began)
			{
				m_pinchDelta = 0;				
				isPinchingFirstFrame = true;
			}
			else if (t1.phase == TouchPhase.Ended || t2.phase == TouchPhase.Ended)
			{
				m_pinchDelta = 0;
				lastPinch = 0;
			}
			else if (t1.phase == TouchPhase.Moved || t2.phase == TouchPhase.Moved)
			{
				Vector2 v1 = t1.position;
				Vector2 v2 = t2.position;
				m_pinch = Vector2.Distance(v1, v2);
				m_pinchDelta = m_pinch - lastPinch;
				lastPinch = m_pinch;
				
				if (isPinchingFirstFrame)
				{
					m_pinchDelta = 0;
					isPinchingFirstFrame = false;
				}
			}
		}
		else if (Input.touches.Length == 0)
		{
			// The scroll wheel stands in for a pinch; m_pinch is not updated here.
			m_pinchDelta = Input.GetAxis("Mouse ScrollWheel");
		}
	}
	
	void CalcPinch()
	{
	}
	
	bool isPinchingFirstFrame;
}
