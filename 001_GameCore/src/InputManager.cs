/*
 * Reads Unity's touches each frame and routes them to the click, drag, hold and multi-touch
 * managers. For each touch it raycasts from the main camera into 2D and 3D physics, then
 * dispatches by phase: a press hands hit objects to the managers, a moved or stationary frame
 * refreshes which holdables are under the finger, and a release resolves clicks and ends drags and
 * holds. A press over UI sets a shared flag that suppresses world hits until the next release. The
 * drag manager is static so draggables can unregister themselves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : Singleton<InputManager>
{
	/* Global Static References */
	public static DragManager dragManager;

	/* Variables */
	[SerializeField] private bool Use2D = true;
	[SerializeField] private bool Use3D = true;
	[SerializeField] private InputListenerSet listeners;
	/// <summary>
	/// Preallocated buffers, so each query sees at most RAYCASTHIT_SIZE (10) hits.
	/// </summary>
	private RaycastHit2D[] raycastHits2D = new RaycastHit2D[RAYCASTHIT_SIZE];
	private RaycastHit[] raycastHits3D = new RaycastHit[RAYCASTHIT_SIZE];
	private const int RAYCASTHIT_SIZE = 10;
	private List<RaycastResult> raycastHitsUI = new List<RaycastResult>(RAYCASTHIT_SIZE);
	/// <summary>
	/// One flag for all fingers: set when any press lands on UI and cleared by the next release of
	/// any finger.
	/// </summary>
	private bool isOverUI;
	/// <summary>
	/// Counts from the latest GetHits call, which is the touch currently being dispatched.
	/// </summary>
	private int raycastHit3DCount;
	private int raycastHit2DCount;
	private List<int> activeTouches;

	/* Managers */
	private ClickManager clickManager;
	private HoldManager holdManager;
	private MultiTouchManager multiTouchManager;

	/* Unity Methods */
	private void Awake()
	{
		// All managers share one listener set; the static dragManager is replaced each time an
		// InputManager wakes.
		activeTouches = new List<int>();

		clickManager = new ClickManager(listeners);
		dragManager = new DragManager(listeners);
		holdManager = new HoldManager(listeners);
		multiTouchManager = new MultiTouchManager(listeners);
	}

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			HandleTouches(Input.touches);

			if (Input.touchCount > 0)
			{
				// Fires once per frame however many touches began, passing the total touch count:
				// two fingers landing together give one call with 2.
				if (Input.touches.Any(touch => touch.phase == TouchPhase.Began))
				{
					HandleMultiTouchStarted(Input.touchCount);
				}
				if (Input.touches.Any(touch => touch.phase == TouchPhase.Ended))
				{
					HandleMultiTouchEnded(Input.touchCount);
				}
			}
		}
	}

	/* Private Methods */
	private void HandleMultiTouchStarted(int touchCount)
	{
		multiTouchManager.OnMultiTouchDown(touchCount);
	}

	private void HandleMultiTouchEnded(int touchCount)
	{
		multiTouchManager.OnMultiTouchUp(touchCount);
	}

	private void HandleTouches(Touch[] touches)
	{
		for(int i = 0; i < touches.Length; ++i)
		{
			// Fills the hit buffers and counts that the phase handler below reads.
			GetHits(touches[i].position);

			TouchData touchData = new TouchData()
			{
				ScreenPosition = touches[i].position,
				FingerID = touches[i].fingerId,
			};

			switch(touches[i].phase)
			{
				case TouchPhase.Began:
					{
						TouchDown(touchData);

						activeTouches.Add(touches[i].fingerId);
						break;
					}
				// A cancelled touch is handled exactly like a lifted one, so it can still complete
				// a click.
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					{
						TouchUp(touchData, touches[i].deltaTime);

						activeTouches.Remove(touches[i].fingerId);
						break;
					}
				case TouchPhase.Moved:
					{
						TouchMoved(touchData, touches[i].deltaTime);
						break;
					}
				case TouchPhase.Stationary:
					{
						TouchStationary(touchData, touches[i].deltaTime);
						break;
					}
			}
		}
	}

	private void TouchDown(TouchData touchData)
	{
		// UI is checked only on press; later phases rely on the stored flag.
		if (IsOverUI(touchData.ScreenPosition))
		{
			isOverUI = true;
		}

		touchData.IsOverUI = isOverUI;

		if (Use3D && !isOverUI && raycastHit3DCount > 0)
		{
			// Only the first buffered hit can be clicked; since the 2D block does the same, one
			// press can activate two clickables.
			clickManager.OnTouchDownHit(raycastHits3D[0].collider.GetComponent<IClickable>(), touchData);

			// Starts every draggable and holdable hit until one that blocks; that one is included
			// and later hits skipped. Hits [A draggable, B blocking holdable, C draggable] start A
			// and B, not C.
			for (int i = 0; i < raycastHit3DCount; ++i)
			{
				IDraggable draggable = raycastHits3D[i].collider.GetComponent<IDraggable>();
				IHoldable holdable = raycastHits3D[i].collider.GetComponent<IHoldable>();
				bool blockFlag = false;

				if (draggable != null)
				{
					dragManager.OnTouchDownHit(raycastHits3D[i].collider.GetComponent<IDraggable>(), touchData);

					if (draggable.BlocksRaycasts)
					{
						blockFlag = true;
					}
				}

				if (holdable != null)
				{
					holdManager.OnTouchDownHit(raycastHits3D[i].collider.GetComponent<IHoldable>(), touchData);

					if (holdable.BlocksRaycasts)
					{
						blockFlag = true;
					}
				}

				// Blocking ends only this loop; the 2D hits are still processed.
				if (blockFlag)
				{
					break;
				}
			}
		}

		if (Use2D && !isOverUI && raycastHit2DCount > 0)
		{
			clickManager.OnTouchDownHit(raycastHits2D[0].collider.GetComponent<IClickable>(), touchData);

			for (int i = 0; i < raycastHit2DCount; ++i)
			{
				IDraggable draggable = raycastHits2D[i].collider.GetComponent<IDraggable>();
				IHoldable holdable = raycastHits2D[i].collider.GetComponent<IHoldable>();
				bool blockFlag = false;

				if (draggable != null)
				{
					dragManager.OnTouchDownHit(raycastHits2D[i].collider.GetComponent<IDraggable>(), touchData);

					if (draggable.BlocksRaycasts)
					{
						blockFlag = true;
					}
				}

				if (holdable != null)
				{
					holdManager.OnTouchDownHit(raycastHits2D[i].collider.GetComponent<IHoldable>(), touchData);

					if (holdable.BlocksRaycasts)
					{
						blockFlag = true;
					}
				}

				if (blockFlag)
				{
					break;
				}
			}
		}

		// Broadcasts run after per-object handling and even for presses over UI.
		clickManager.OnTouchDown(touchData);
		dragManager.OnTouchDown(touchData);
		holdManager.OnTouchDown(touchData);
	}

	private void TouchUp(TouchData touchData, float deltaTime)
	{
		// Every hit is offered to click resolution; ClickManager only clicks objects this finger
		// pressed.
		if (!isOverUI)
		{
			if (Use3D)
			{
				for(int i = 0; i < raycastHit3DCount; ++i)
				{
					clickManager.OnTouchUpHit(raycastHits3D[i].collider.GetComponent<IClickable>(), touchData);
				}
			}

			if (Use2D)
			{
				for (int i = 0; i < raycastHit2DCount; ++i)
				{
					clickManager.OnTouchUpHit(raycastHits2D[i].collider.GetComponent<IClickable>(), touchData);
				}
			}
		}

		if (isOverUI)
		{
			isOverUI = false;
		}

		// Runs after the hit pass so a valid click fires before leftover pressed objects are
		// released.
		clickManager.OnTouchUp(touchData);

		dragManager.OnTouchUp(touchData, deltaTime);
		holdManager.OnTouchUp(touchData);
	}

	private void TouchMoved(TouchData touchData, float deltaTime)
	{
		// While the flag is set, moves of every finger are ignored: no drag movement, hold refresh
		// or click cancel.
		if (isOverUI)
		{
			return;
		}

		// Opens the hold pass; the hit loops below and OnTouchMoveEnd must follow in this order.
		holdManager.OnTouchMoveStart(touchData);

		if (Use3D)
		{
			for (int i = 0; i < raycastHit3DCount; ++i)
			{
				IHoldable holdable = raycastHits3D[i].collider.GetComponent<IHoldable>();

				if (holdable != null)
				{
					holdManager.OnTouchMovedHit(raycastHits3D[i].collider.GetComponent<IHoldable>(), touchData);

					if (holdable.BlocksRaycasts)
					{
						break;
					}
				}
			}
		}

		if (Use2D)
		{
			for (int i = 0; i < raycastHit2DCount; ++i)
			{
				IHoldable holdable = raycastHits2D[i].collider.GetComponent<IHoldable>();

				if (holdable != null)
				{
					holdManager.OnTouchMovedHit(raycastHits2D[i].collider.GetComponent<IHoldable>(), touchData);

					if (holdable.BlocksRaycasts)
					{
						break;
					}
				}
			}
		}

		// Click-cancel distance check and drag movement come after the hold refresh.
		clickManager.OnTouchMoved(touchData);

		dragManager.OnTouchMoved(touchData, deltaTime);
		holdManager.OnTouchMoveEnd(touchData);
	}

	/// <summary>
	/// A finger at rest only refreshes holds; drags and click distance aren't updated.
	/// </summary>
	private void TouchStationary(TouchData touchData, float deltaTime)
	{
		if (isOverUI)
		{
			return;
		}

		holdManager.OnTouchMoveStart(touchData);

		if (Use3D)
		{
			for (int i = 0; i < raycastHit3DCount; ++i)
			{
				IHoldable holdable = raycastHits3D[i].collider.GetComponent<IHoldable>();

				if (holdable != null)
				{
					holdManager.OnTouchMovedHit(raycastHits3D[i].collider.GetComponent<IHoldable>(), touchData);

					if (holdable.BlocksRaycasts)
					{
						break;
					}
				}
			}
		}

		if (Use2D)
		{
			for (int i = 0; i < raycastHit2DCount; ++i)
			{
				IHoldable holdable = raycastHits2D[i].collider.GetComponent<IHoldable>();

				if (holdable != null)
				{
					holdManager.OnTouchMovedHit(raycastHits2D[i].collider.GetComponent<IHoldable>(), touchData);

					if (holdable.BlocksRaycasts)
					{
						break;
					}
				}
			}
		}

		holdManager.OnTouchMoveEnd(touchData);
	}

	private void GetHits(Vector3 screenPosition)
	{
		// Without a main camera the previous counts are left as they were.
		if (Camera.main == null)
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(screenPosition);

		if (Use2D)
		{
			// Counts never exceed the buffer length.
			raycastHit2DCount = Physics2D.GetRayIntersectionNonAlloc(ray, raycastHits2D);
		}

		if (Use3D)
		{
			raycastHit3DCount = Physics.RaycastNonAlloc(ray, raycastHits3D);
		}
	}

	private void GetHitsUI(Vector3 screenPosition)
	{
		// Raycasts against all raycasters of the current EventSystem; any result counts as over
		// UI.
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = screenPosition;

		raycastHitsUI.Clear();
		EventSystem.current.RaycastAll(eventData, raycastHitsUI);
	}

	private bool IsOverUI(Vector3 screenPosition)
	{
		GetHitsUI(screenPosition);
		return raycastHitsUI.Count > 0;
	}
}
