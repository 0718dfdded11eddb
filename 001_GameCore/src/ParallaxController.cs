/*
 * Turns drags into a normalized scroll and sends it to OnValueChanged and to every layer. During a
 * drag, scroll is the value at drag start plus the world offset since then, divided by the
 * draggable layer's extents. On release, a recent last movement becomes velocity. Update keeps
 * applying that velocity, scaled by velocityCurve as curvePoint rises at curveFriction per second.
 * Awake must run first so that each layer knows the scroll area size.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxController : MonoBehaviour, IDraggable, IInteractable
{
	private const float DEBUG_WIDTH = 30;

	//-------------------------------------------------------------------------
	// Variables
	//-------------------------------------------------------------------------
	public Vector2 scroll = Vector2.one * 0.5f;
	/// <summary>
	/// Update reads layers[draggableLayer] every frame, so the list must always contain that index.
	/// </summary>
	public List<ParallaxLayer> layers = new List<ParallaxLayer>();
  	public bool blocksRaycasts;
	public ScrollEvent OnValueChanged = new ScrollEvent();
	public bool IsSingleTouch { get { return isSingleTouch; } set { isSingleTouch = value; } }
	public bool BlocksRaycasts { get { return blocksRaycasts; } }

	//-------------------------------------------------------------------------
	// Inspector Variables
	//-------------------------------------------------------------------------
	[Range(0f, 10f)]
	[SerializeField]
	private float curveFriction = 2f;
	
	/// <summary>
	/// Time window, in seconds after the last drag move, within which a release keeps its momentum.
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField]
	private float maxDelayForVelocity = 0.1f;

	[SerializeField]
	private Vector2 maxVelocity = Vector2.one * 5;

	/// <summary>
	/// Multiplier on velocity as a function of curvePoint; the default falls linearly from 1 at 0
	/// to 0 at 1.
	/// </summary>
	[SerializeField]    
	private AnimationCurve velocityCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1, 0f));
	[SerializeField]
	private bool isDraggable = false;
	[SerializeField]
	private bool isSingleTouch = false;

	//-------------------------------------------------------------------------
	// Internal
	//-------------------------------------------------------------------------
	[HideInInspector]
	public int draggableLayer;
	[HideInInspector]
	public BoxCollider boxCollider;

	private bool isDragging;
	/// <summary>
	/// Every velocity change sets this back to 0; it then rises until it reaches at least 1.
	/// </summary>
	private float curvePoint;
	private float lastInteractionTime;
	private Vector2 scrollStart;
	
	private Vector2 velocity;
	private Vector2 dragStart;
	private Vector2 previousDragPos;

	//-------------------------------------------------------------------------
	// Methods
	//-------------------------------------------------------------------------
	private void Awake()
	{
		ResetCollider();
		boxCollider = GetComponent<BoxCollider>();
		// Each layer's extents become its bounds size minus the collider size, which is how far
		// that layer can slide.
		foreach(var layer in layers) layer.UpdateScrollAreaSize(boxCollider.size);
	}

	private void Update()
	{
		UpdateVelocity();
	}
	
	private void Reset()
	{
		ResetCollider();
	}
	
	public void SetScroll(Vector2 value)
	{
		scroll = value;
		// Listeners get the value as passed in, before the layers move, so callers are responsible
		// for bounding it.
		OnValueChanged.Invoke(scroll);
		foreach(var layer in layers) layer.SetScroll(scroll);
	}
    
    public void SetHorizontalVelocity (float value)
    {
		// Resetting the curve makes the new speed apply at full strength before it decays.
		curvePoint = 0f;
        velocity = new Vector2(value, velocity.y);
    }

	public void SetVerticalVelocity(float value)
	{
		curvePoint = 0f;
		velocity = new Vector2(velocity.x, value);
	}
	
	public void SetVelocity(Vector2 value)
	{
		curvePoint = 0f;
		velocity = value;
    }

    public void OnDragStart(TouchData touchData)
    {
        if(isDraggable == false) return;
		// Screen-space depth of the controller's plane. The touch point is given this depth so
		// ScreenToWorldPoint lands on that plane rather than at the camera.
		var depth = Camera.main.WorldToScreenPoint(new Vector3(0,0,transform.position.z)).z;
		var touchPosition = touchData.ScreenPosition.With(z: depth);

        velocity = Vector2.zero;
		dragStart = Camera.main.ScreenToWorldPoint(touchPosition);
        previousDragPos = dragStart;
        // Drags add the total offset to scrollStart instead of summing per-frame steps, so small
        // errors do not build up.
        scrollStart = scroll;
		isDragging = true;
    }

    public void OnDrag(TouchData touchData, float deltaTime)
    {
        if(isDraggable == false) return;
		var depth = Camera.main.WorldToScreenPoint(new Vector3(0,0,transform.position.z)).z;
		lastInteractionTime = Time.time;

		var touchWorldPos = (Vector2)Camera.main.ScreenToWorldPoint(touchData.ScreenPosition.With(z: depth));
        var deltaPos = touchWorldPos - previousDragPos;
		var nextDragPos = touchWorldPos;
		// E.g. with extents.x = 10, a 2-unit drag to the right adds 0.2, so a scroll of 0.5
		// becomes 0.7 before Clamp01.
		var normalizedOffset = (nextDragPos - dragStart) / layers[draggableLayer].extents;
		
        // Velocity is the world distance moved since the previous drag event, not divided by
        // deltaTime, so it is a distance per frame.
        velocity = deltaPos;
		curvePoint = 0f;
		
		SetScroll((scrollStart + normalizedOffset).Clamp01());
        previousDragPos = touchWorldPos;
    }

    public void OnDragStop(TouchData touchData, float deltaTime)
    {
		if(Camera.main == null) return;
        if(isDraggable == false) return;
        var lastDragPos = (Vector2)Camera.main.ScreenToWorldPoint(touchData.ScreenPosition);
		
		curvePoint = 0;
		isDragging = false;
        // Momentum survives only if the last move came within maxDelayForVelocity, e.g. 0.05 s
        // before release with the 0.1 default. A finger held still for longer stops the scroll
        // dead.
        if (Time.time - lastInteractionTime < maxDelayForVelocity)
		{
			velocity = velocity.Clamp(-maxVelocity, maxVelocity);
		}
        else
        {
            velocity = Vector2.zero;
        }
		
		previousDragPos = lastDragPos;
    }

	private void UpdateVelocity()
	{
		if(!isDragging)
		{
			// Each frame adds velocity times the curve value at curvePoint, normalized by the
			// draggable layer's extents; with the default curve at curvePoint 0.5, half the
			// velocity is applied.
			var nextScroll = scroll + velocity * velocityCurve.Evaluate(curvePoint) / layers[draggableLayer].extents;
			SetScroll(nextScroll.Clamp01());
		}
		// With curveFriction 2, curvePoint reaches 1 after about half a second, and the default
		// curve then gives zero movement; every drag event resets it.
		if(curvePoint < 1f)
		{
			curvePoint += curveFriction * Time.deltaTime;
		}
	}
	
	private void ResetCollider()
	{
		// A collider is added only when none exists, sized to the orthographic view. E.g.
		// orthographicSize 5 on a 1920x1080 screen gives a width of 5*3.56 = 17.78 and a height of
		// 10.
		var collider = GetComponent<BoxCollider>();
		var mainCamera = Camera.main;
		// With no camera tagged MainCamera, nothing is added.
		if(mainCamera == null) return;
		var aspect = ((float)Screen.width / Screen.height) * 2f;
		if(collider == null)
		{
			collider = gameObject.AddComponent<BoxCollider>();
			collider.size = new Vector3((mainCamera.orthographicSize * aspect), (mainCamera.orthographicSize * 2f), 0.1f);
		}
	}
}
