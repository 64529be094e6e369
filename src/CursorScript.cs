/*
 * Casts a ray from the mouse each frame and turns what it hits into hover and click events on the
 * CursorHandler under the pointer. HittedObject remembers last frame's handler: a new target fires
 * enter on it and exit on the old one, and the same target fires stay. Hitting nothing, or an
 * object without a CursorHandler, fires exit on the remembered handler and clears it.
 */
using UnityEngine;

public class CursorScript : MonoBehaviour
{
	[SerializeField] private CursorMode Mode;
	[SerializeField] private float MaxDistance;
	[SerializeField] private LayerMask Mask;
	[SerializeField] private GameObject CursorBody;
	[SerializeField] private CursorHandler HittedObject;
	RaycastHit Hit;
	bool HitFlag;
	// Use this for initialization
	void Start()
	{
		Hit = new RaycastHit();
	}

	// Update is called once per frame
	void Update()
	{
		var mousePos = Input.mousePosition;
        var ray = SceneManager.Instance.MainCamera.ScreenPointToRay(mousePos);
		HitFlag = Physics.Raycast(ray, out Hit, MaxDistance, Mask.value);
        if (HitFlag)
        {
	        var hitObj = Hit.collider.gameObject;
	        var cursorHandler = hitObj.GetComponent<CursorHandler>();
	        if(cursorHandler == null)
	        {
		        if (HittedObject != null)
		        {
			        HittedObject.OnHoverExit.Invoke();
		        }
		        HittedObject = null;
		        return;
	        }

	        // On a switch, the new handler's enter fires before the old one's exit, and stay is
	        // skipped on that first frame.
	        if (HittedObject != cursorHandler)
	        {
		        cursorHandler.OnHoverEnter.Invoke();
		        if(HittedObject != null)
		        {
			        HittedObject.OnHoverExit.Invoke();
		        }
		        HittedObject = cursorHandler;
	        }
	        else
	        {
		        cursorHandler.OnHoverStay.Invoke();
	        }

			// Click events go only to the handler hit this frame and may fire on the same frame as
			// its enter.
			if (Input.GetMouseButtonDown(0))
	        {
		        cursorHandler.OnClickDown.Invoke();
	        }
	        if (Input.GetMouseButton(0))
	        {
		        cursorHandler.OnClickStay.Invoke();
	        }
	        if (Input.GetMouseButtonUp(0))
	        {
		        cursorHandler.OnClickUp.Invoke();
	        }
		}
        else
        {
	        if (HittedObject != null)
	        {
		        HittedObject.OnHoverExit.Invoke();
		        HittedObject = null;
	        }
        }
	}

	private void ActivateCursor()
	{
		if(CursorBody == null)
		{
			return;
		}
		CursorBody.SetActive(true);
	}

	private void DeactivateCursor()
	{
		if (CursorBody == null)
		{
			return;
		}
		CursorBody.SetActive(false);
	}
}
