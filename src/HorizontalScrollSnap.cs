/*
 * Snaps a horizontal ScrollRect to one of a number of equal-width pages and shows one bullet per
 * page, highlighting the current page. reset records each page's container position, one view
 * width apart, and rebuilds the bullets; the drag and GoScreen methods read the positions it
 * records. When a drag ends, the drag speed decides between snapping to the nearest page and
 * stepping one page over. Update then eases the container toward that target each frame. Page
 * numbers are 1-based throughout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler
{
    [Tooltip("the container the screens or pages belong to")]
	public Transform ScreensContainer;

	public RectTransform BulletContainer;
	private Dictionary<int, Image> bulletList;

    [Tooltip("how many screens or pages are there within the content")]
	public int Screens = 1;

    [Tooltip("which screen or page to start on")]
	public int StartingScreen = 1;

    [Tooltip("speed which the screen or page snaps to its desired position")]
	public float snapSpeed = 5;

	/// <summary>
	/// Threshold in screen pixels per second for the absolute horizontal drag speed measured in
	/// OnEndDrag.
	/// </summary>
	public float velocityNeededToSnapNext = 200;

    private List<Vector3> m_Positions;
    private ScrollRect m_ScrollRect;
    private Vector3 m_LerpTarget;
    private bool m_Lerp;
    private RectTransform m_ScrollViewRectTrans;

	/// <summary>
	/// 1-based; set by reset and updated as a side effect of FindClosestFrom.
	/// </summary>
	public int currentScreenIndex;

	private float dragBeginTime;
	private Vector3 dragBeginPanelPos;

    // Use this for initialization
    void Start()
    {
        m_ScrollRect = gameObject.GetComponent<ScrollRect>();
		m_ScrollViewRectTrans = gameObject.GetComponent<RectTransform>();

		m_ScrollRect.inertia = false; // iOS devices will now scroll/snap like android 
        m_Lerp = false;
    }

	public void reset()
	{
		reset (Screens, StartingScreen);
	}

	public void reset(int totalScreens, int startScreen = 1)
	{
		if (m_ScrollRect == null) {
			m_ScrollRect = gameObject.GetComponent<ScrollRect> ();
		}
		if (m_ScrollViewRectTrans == null) {
			m_ScrollViewRectTrans = gameObject.GetComponent<RectTransform> ();
		}
		m_Positions = new List<Vector3>();
		Screens = totalScreens;
		StartingScreen = startScreen;
		currentScreenIndex = StartingScreen;

		if (Screens > 0)
		{
			var start = ScreensContainer.localPosition;
			// Pages run leftward from the container's position at call time. For example, 3
			// screens in an 800-wide view gives x offsets 0, -800 and -1600.
			var end = ScreensContainer.localPosition + Vector3.left * ((Screens - 1) * m_ScrollViewRectTrans.rect.width);

			for (int i = 0; i < Screens; i++)
			{
				// With a single screen this is 0/0, which is NaN, so it is replaced by 0.
				float lerpFactor = (i / (float)(Screens - 1));
				if (Single.IsNaN(lerpFactor))
					lerpFactor = 0;
				m_ScrollRect.horizontalNormalizedPosition = lerpFactor;
				m_Positions.Add(Vector3.Lerp(start, end, lerpFactor));
			}
		}
		// For example, starting screen 2 of 3 gives (2-1)/(3-1) = 0.5.
		float startPosition = (StartingScreen - 1) / ((float)Screens - 1);
		if (Single.IsNaN(startPosition))
			startPosition = 0;
		m_ScrollRect.horizontalNormalizedPosition = startPosition;
		resetBullets();
	}

	public void resetBullets()
	{
		if (bulletList != null) {
			foreach (KeyValuePair<int, Image> entry in bulletList)
			{
				// Destroys the parent of each stored Image, which is the object holding that
				// bullet's Image.
				Destroy(entry.Value.gameObject.transform.parent.gameObject);
			}
		}
		bulletList = new Dictionary<int, Image>();
		for (int i = 0; i < Screens; i++) {
			var bullet = MojoHelper.Instance.createGameObjectPrefab ("Prefabs/UI/ScrollPanelBullet", BulletContainer);
			var bulletImage = bullet.GetComponentInChildren<Image> ();
			// Keys run 1..Screens to match currentScreenIndex.
			bulletList.Add ((i + 1), bulletImage);
		}
		updateBullet(this.getCurrentScreenIndex()); 
	}

	public void updateBullet(int currentScreen)
	{
		foreach (KeyValuePair<int, Image> entry in bulletList)
		{
			if (entry.Value != null)
			{
				entry.Value.color = new Color(1, 1, 1, 0.6f);
			}
		}
		// An index with no bullet leaves every bullet dimmed.
		if (bulletList.ContainsKey(currentScreen) && bulletList[currentScreen] != null)
		{
			bulletList[currentScreen].color = new Color (1, 1, 1);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (m_Lerp) {
			// Moves a fixed fraction of the remaining distance each frame, so the motion eases
			// out. For example, snapSpeed 5 at 60 fps covers about 8% per frame.
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, m_LerpTarget, snapSpeed * Time.deltaTime);
			float distance = Mathf.Abs(ScreensContainer.localPosition.x - m_LerpTarget.x);
			// Only the x distance counts; snapping stops within 1 unit.
			if (distance <= 1)
			{
				m_Lerp = false;
				OnSnapEnd();
			}
			updateBullet(this.getCurrentScreenIndex()); 
		}
	}

	public int getCurrentScreenIndex()
	{
		return currentScreenIndex;
	}

	public void GoScreenRight() {
		m_Lerp = true;
        m_LerpTarget = GetClosestAwayFrom(ScreensContainer.localPosition, m_Positions, Vector3.right);
    }

    public void GoScreenLeft() {
		m_Lerp = true;
        m_LerpTarget = GetClosestAwayFrom(ScreensContainer.localPosition, m_Positions, Vector3.left);
	}

	public void OnEndDrag(PointerEventData eventData)
    {
		float timeDiff = Time.timeSinceLevelLoad - dragBeginTime;
		Vector3 currentMousePos = eventData.position;
		Vector3 panelMouseDiff = currentMousePos - dragBeginPanelPos;
		// For example, 300 px in 0.5 s gives 600, which is above the default 200, so the panel
		// steps a page instead of snapping back.
		float dragSpeed = panelMouseDiff.x/timeDiff;

		if (m_Positions == null)
			return;

		if (m_ScrollRect.horizontal) {
			m_Lerp = true;
			if (Mathf.Abs (dragSpeed) < velocityNeededToSnapNext) {
				m_LerpTarget = FindClosestFrom (ScreensContainer.localPosition, m_Positions);
			} else if (dragSpeed > 0) {
				GoScreenRight ();
			} else {
				GoScreenLeft ();
			}
		}

	}

	public void OnDrag(PointerEventData eventData)
	{
		// Cancels any running snap so Update does not pull against the user's drag.
		m_Lerp = false;
	}

	public void OnSnapEnd()
	{
	}

    public void OnBeginDrag(PointerEventData eventData)
    {
		dragBeginTime = Time.timeSinceLevelLoad;
		dragBeginPanelPos = eventData.position;
        EventSystem.current.SetSelectedGameObject(gameObject, eventData);
    }

    private Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
    {
		Vector3 closest = Vector3.zero;
		float min = float.PositiveInfinity;
		for (int i = 0; i < positions.Count; ++i) {
			var deltaVector = start - positions [i];
			// Compares x only. The strict < keeps the earlier page on ties, and currentScreenIndex
			// follows the chosen page.
			float mag = Mathf.Abs(deltaVector.x);
			if (mag < min) {
				min = mag;
				closest = positions [i];
				currentScreenIndex = (i + 1);
			}
		}
		return closest;
    }

    private Vector3 GetClosestAwayFrom(Vector3 start, List<Vector3> positions, Vector3 axis)
    {
        Vector3 tempTarget = Vector3.zero;
        // The probe point is one view width to the side, then the nearest page is chosen. At the
        // first or last page this returns that same page. Any other axis probes Vector3.zero.
        if (axis == Vector3.right)
        {
            tempTarget = new Vector3(start.x + m_ScrollViewRectTrans.rect.width, start.y, start.z);
        }
        if (axis == Vector3.left)
        {
            tempTarget = new Vector3(start.x - m_ScrollViewRectTrans.rect.width, start.y, start.z);
        }
        return FindClosestFrom(tempTarget, positions);
    }
	public void OnPointerDown(PointerEventData eventData)
    {
		EventSystem.current.SetSelectedGameObject(gameObject, eventData);
    }

}
