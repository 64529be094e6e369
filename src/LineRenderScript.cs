using UnityEngine;

/// <summary>
/// A line stays visible only in frames where UseLine is called before LateUpdate.
/// </summary>
public class LineRenderScript : MonoBehaviour {
    bool isUseLine;
    public LineRenderer LineRenderer { get; private set; }
    // Use this for initialization
    void Start () {
        isUseLine = false;
    }

    public void UseLine()
    {
        isUseLine = true;
    }

    public LineRenderer SetLineRenderer()
    {
        var rend = gameObject.AddComponent<LineRenderer>();
        LineRenderer = rend;
        return rend;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        // The flag is reset every frame, so a line its owner stops refreshing disappears one frame
        // later.
        LineRenderer.enabled = isUseLine;
        isUseLine = false;
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
