using UnityEngine;

/// <summary>
/// Handler stub for goal markers; its click method has no body.
/// </summary>
public class GoalCursorHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClickDon()
    {

    }
}
