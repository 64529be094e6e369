using UnityEngine;

/// <summary>
/// Draws a line from this object to Target, both raised by AxisYOffset. Target must be set before
/// Update runs.
/// </summary>
public class LineScript : MonoBehaviour {
	public GameObject Target;
	public float AxisYOffset;
	LineRenderer LineRenderer;
	// Use this for initialization
	void Start () {
		LineRenderer = GetComponent<LineRenderer>();
		LineRenderer.positionCount = 2;
	}
	
	// Update is called once per frame
	void Update () {
		var startPos = transform.position;
		startPos.y += AxisYOffset;
		var endPos = Target.transform.position;
		endPos.y += AxisYOffset;
		LineRenderer.SetPosition(0, startPos);
		LineRenderer.SetPosition(1, endPos);
	}
}
