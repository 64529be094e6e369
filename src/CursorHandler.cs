using UnityEngine;

/// <summary>
/// Event relay: CursorScript invokes these on whichever collider its ray hits. Listeners are wired
/// in the inspector.
/// </summary>
public class CursorHandler : MonoBehaviour {
    public UnityEngine.Events.UnityEvent OnClickDown;
    public UnityEngine.Events.UnityEvent OnClickStay;
    public UnityEngine.Events.UnityEvent OnClickUp;
    public UnityEngine.Events.UnityEvent OnHoverEnter;
    public UnityEngine.Events.UnityEvent OnHoverStay;
    public UnityEngine.Events.UnityEvent OnHoverExit;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
