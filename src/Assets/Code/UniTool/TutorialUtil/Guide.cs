/*
 * Drives a tutorial overlay that dims the screen except for a spotlight on a target, and can show
 * an animated tapping finger. Targets are converted from world space to screen space through
 * UIRoot.CurrentCamera, then to local points on the UIRoot canvas. SetGuideTarget copies the
 * overlay image's material once and writes the spotlight centre and radius into it. Update then
 * eases the radius each frame from its current value toward the target's size. Close and the
 * tap-only modes turn off the overlay's raycast blocking so input passes through.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Guide : MonoBehaviour 
{
	[SerializeField] Animator tap;
	[SerializeField] Image click_mask;
	public Image mask;
	/// <summary>
	/// Reused buffer for GetWorldCorners, filled in bottom-left, top-left, top-right, bottom-right
	/// order.
	/// </summary>
	Vector3 [] corners = new Vector3[4];
	Vector4 center;
	Material material;
	/// <summary>
	/// Target radius for the spotlight: half the diagonal of the target in canvas units.
	/// </summary>
	float diameter;
	/// <summary>
	/// Spotlight radius currently sent to the shader; Update moves it toward diameter.
	/// </summary>
	private float current;
	private float yVelocity;

	
	void OnDestroy ()
	{
		if (material != null)
		{
			// The material is a per-instance copy made in SetGuideTarget, so it is destroyed along
			// with the overlay.
			Destroy(material);
		}
	}

	public void Close()
	{
		// Alpha 0 hides the overlay, and clearing the raycast targets lets clicks reach the UI
		// below.
		transform.GetComponent<CanvasGroup>().alpha = 0;
		transform.GetComponent<Image>().raycastTarget = false;
		mask.raycastTarget = false;
		tap.gameObject.SetActive(false);
	}
	
	public void SetGuideTarget(Image target, bool Tap = true)
	{
		transform.GetComponent<CanvasGroup>().alpha = 1;

		Image image = transform.GetComponent<Image>();
		image.enabled = true;
		image.raycastTarget = true;
		mask.raycastTarget = true;
		Canvas canvas = GameObject.Find("UIRoot").GetComponent<Canvas>();

		target.rectTransform.GetWorldCorners(corners);
		
		// Corners 0 and 2 are opposite, so half their canvas distance is the radius of a circle
		// around the target; a target of 200 by 100 canvas units gives about 111.8.
		diameter = Vector2.Distance(WorldToCanvasPos(canvas, corners[0]), WorldToCanvasPos(canvas, corners[2]))/2;

		Debug.Log("半径：" + diameter);
		
		// Midpoint of the target in world space: the bottom-left corner plus half the width and
		// half the height.
		float centerx = corners[0].x + (corners[3].x - corners[0].x)/2;
		float centery = corners[0].y + (corners[1].y - corners[0].y)/2;

		Vector3 center = new Vector3(centerx, centery, 0);

		Camera cam = UIRoot.CurrentCamera;

		center = cam.WorldToScreenPoint(center);
		Debug.Log("屏幕坐标中心点" + center);
		

		Vector2 tempV2 = Vector2.zero;
		Debug.LogFormat(">>>> Camera: " + cam.name);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, center, cam, out tempV2);
		Debug.Log("转换完之后的中心点：" + tempV2);
		//遮罩
		mask.rectTransform.sizeDelta = new Vector2(target.rectTransform.rect.width, target.rectTransform.rect.height);
		// The click mask matches the target's size and sits on its centre.
		mask.transform.localPosition = tempV2;

		//手指
		if(Tap){
			tap.Play("Click");
			float f = target.rectTransform.rect.width / 4;
			// The finger sits a quarter of the target's width to the right of centre.
			tap.transform.localPosition = new Vector3(tempV2.x + f, tempV2.y);
			tap.gameObject.SetActive(true);
		}else{
			tap.gameObject.SetActive(false);
		}

		// The Vector4 is narrowed to a Vector3 on assignment, and from here on it holds the
		// canvas-local centre.
		center = new Vector4(tempV2.x,tempV2.y,0,0);
		if (material == null)
		{
			// Copied once so shader values set on this overlay do not change the shared material.
			material = new Material(GetComponent<Image>().material);
		}
		GetComponent<Image>().material = material;
		material.SetVector("_Center", center);	
		
		//获取cavas四角坐标
		(canvas.transform as RectTransform).GetWorldCorners(corners);
		for (int i = 0; i < corners.Length; i++)
		{
			// current becomes at least the distance from the centre to the farthest canvas corner,
			// so the spotlight starts wide enough to show the whole canvas; Update then shrinks it
			// to the target.
			current = Mathf.Max(Vector3.Distance(WorldToCanvasPos(canvas, corners[i]), center), current);
		}
		material.SetFloat("_Silder", current);
	}

	//只显示手指
	public void SetTapOnly(Image target)
	{
		transform.GetComponent<CanvasGroup>().alpha = 1;
		Image image = transform.GetComponent<Image>();
		// The overlay image is turned off, so nothing is dimmed or blocked and only the finger
		// shows.
		image.enabled = false;
		image.raycastTarget = false;
		mask.raycastTarget = false;
		Canvas canvas = GameObject.Find("UIRoot").GetComponent<Canvas>();

		target.rectTransform.GetWorldCorners(corners);
		
		diameter = Vector2.Distance(WorldToCanvasPos(canvas, corners[0]), WorldToCanvasPos(canvas, corners[2]))/2;

		Debug.Log("半径：" + diameter);
		
		float nodex = corners[3].x - corners[0].x;
		// The finger's x is three quarters of the way across the target, and it is vertically
		// centred.
		float centerx = corners[0].x + 3 * nodex / 4;
		float centery = corners[0].y + (corners[1].y - corners[0].y)/2;

		Vector3 center = new Vector3(centerx, centery, 0);

		Camera cam = UIRoot.CurrentCamera;

		center = cam.WorldToScreenPoint(center);
		

		Vector2 tempV2 = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, center, cam, out tempV2);
		
		tap.transform.localPosition = tempV2;
		tap.gameObject.SetActive(true);
	}

	public void SetGameObjectTarget(Vector3 pos)
	{
		Camera cam = UIRoot.CurrentCamera;
		Canvas canvas = GameObject.Find("UIRoot").GetComponent<Canvas>();
		Vector3 center = cam.WorldToScreenPoint(pos);
		Vector2 tempV2 = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, center, cam, out tempV2);
		
		tap.transform.localPosition = tempV2;
		tap.gameObject.SetActive(true);

		Image image = transform.GetComponent<Image>();
		image.enabled = false;
		image.raycastTarget = false;
		// A fixed 200 by 200 click mask is placed over the world point while the dimming image
		// stays off.
		mask.rectTransform.sizeDelta = new Vector2(200, 200);
		mask.transform.localPosition = tempV2;
		mask.raycastTarget = true;

		transform.GetComponent<CanvasGroup>().alpha = 1;
	}

	void Update()
	{
		// Smooths over roughly 0.2 seconds; once the value settles, the Approximately check stops
		// further shader writes.
		float silder = Mathf.SmoothDamp(current, diameter, ref yVelocity, 0.2f); 
		if (!Mathf.Approximately(silder, current))
		{
			current = silder;
			// current still advances when no material exists yet; only the shader write is
			// skipped.
			if (material == null)return;
			material.SetFloat("_Silder", current);
		}	
	}

	Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)	
	{
		Vector2 screenP = Vector2.zero;
		Camera cam = UIRoot.CurrentCamera;
		// Converts world space to screen space through the UI camera, then screen space to the
		// canvas's local space.
		world = cam.WorldToScreenPoint(world);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world, cam, out screenP);
		return screenP;
	}

	private bool IsPointerOverUIObject () 
	{
		if (EventSystem.current != null) {

			PointerEventData eventData = new PointerEventData(EventSystem.current);
			eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			var results = new System.Collections.Generic.List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, results);
			
			// Reports whether the mouse is over anything a raycaster can hit; returns false when
			// there is no EventSystem.
			return results.Count > 0;
		}
		return false;
	}
}
