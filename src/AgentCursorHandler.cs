/*
 * Reacts to cursor events on an agent. In DeleteAgent mode a click destroys the agent and its
 * goal. In MoveAgent mode a click starts a drag that moves this object to the mouse's ray hit each
 * frame until the left button is released. Hover tints the renderer red, dragging tints it blue,
 * and release restores white; hover exit restores white only when not dragging.
 */
using UnityEngine;

public class AgentCursorHandler : MonoBehaviour {
    public enum PickMode
    {
        None,
        Pick
    }
    public Renderer Renderer;
    public float MaxDistance;
    public LayerMask Mask;
    [SerializeField] private PickMode Mode;
    RaycastHit Hit;
    HumanLike Agent;
    // Use this for initialization
    void Start () {
        Agent = transform.GetComponentInChildren<HumanLike>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Mode == PickMode.Pick)
        {
            Renderer.material.color = Color.blue;

            var mousePos = Input.mousePosition;
            var ray = SceneManager.Instance.MainCamera.ScreenPointToRay(mousePos);
            if (Physics.Raycast(ray, out Hit, MaxDistance, Mask.value))
            {
                transform.position = Hit.point;
            }

            // Release is checked here rather than waiting for an outside OnClickUp, so the drag
            // ends even when the pointer is no longer over this object.
            if(Input.GetMouseButtonUp(0))
            {
                OnClickUp();
            }
        }
	}

    public void OnClickDown()
    {
        Debug.Log("OnClickDown");
        var sceneManager = SceneManager.Instance;
        // Deletion needs a HumanLike child, whose MoveTarget goal is destroyed along with this
        // object.
        if (sceneManager.CursorMode == SceneManager.CursorModeEnum.DeleteAgent && Agent != null)
        {
            Destroy(Agent.MoveTarget);
            Destroy(gameObject);
        }
        else if(sceneManager.CursorMode == SceneManager.CursorModeEnum.MoveAgent)
        {
            Mode = PickMode.Pick;
        }
    }

    public void OnClickStay()
    {
        Debug.Log("OnClickStay");
    }

    public void OnClickUp()
    {
        Debug.Log("OnClickUp");
        Mode = PickMode.None;
        Renderer.material.color = Color.white;
    }

    public void OnHoverEnter()
    {
        Debug.Log("OnHoverEnter");
    }

    public void OnHoverStay()
    {
        Debug.Log("OnHoverStay");

        var sceneManager = SceneManager.Instance;
        if (sceneManager.CursorMode == SceneManager.CursorModeEnum.MoveAgent || (sceneManager.CursorMode == SceneManager.CursorModeEnum.DeleteAgent && Agent != null))
        {
            if(Mode != PickMode.Pick)
            {
                Renderer.material.color = Color.red;
            }
        }
    }

    public void OnHoverExit()
    {
        if (Mode != PickMode.Pick)
        {
            Renderer.material.color = Color.white;
        }
        Debug.Log("OnHoverExit");
    }
}
