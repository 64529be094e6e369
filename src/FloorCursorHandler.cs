/*
 * Moves a cursor marker along the floor while hovered and, in CreateAgent mode, spawns an agent
 * where the floor is clicked.
 */
using UnityEngine;

public class FloorCursorHandler : MonoBehaviour {
    [SerializeField] private LayerMask Mask;
    [SerializeField]
    private float MaxDistance;
    [SerializeField] private GameObject CursorObject;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClickDown()
    {
        Debug.Log("Floor OnClickDown");
		var mousePos = Input.mousePosition;
        var ray = SceneManager.Instance.MainCamera.ScreenPointToRay(mousePos);
        var sceneManager = SceneManager.Instance;

        RaycastHit hit;
		// The events carry no hit point, so a fresh ray with this component's own Mask and
		// MaxDistance finds it; a click that misses, or comes in another mode, does nothing.
		if (Physics.Raycast(ray, out hit, MaxDistance, Mask.value) 
		    && sceneManager.CursorMode == SceneManager.CursorModeEnum.CreateAgent)
		{
			AgentCreator.Instance.Create(hit.point);
		}
	}

    public void OnHoverStay()
    {
		var mousePos = Input.mousePosition;
        var ray = SceneManager.Instance.MainCamera.ScreenPointToRay(mousePos);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, MaxDistance, Mask.value))
        {
            CursorObject.transform.position = hit.point;
        }
    }
}
