/*
 * Holds the shared agent tuning values, each read from a UI slider and mirrored into a text label,
 * and exposes them through read-only properties that every HumanLike copies each frame. The first
 * instance registers itself and pulls all values in Awake, so they are ready before agents read
 * them in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HumanLikeManager : MonoBehaviour {
    public static HumanLikeManager Instance;
	[SerializeField] private float _LineWidth;
    public float LineWidth { get { return _LineWidth; } }
    [SerializeField] private Slider LineWidthSlider;
    [SerializeField] private Text LineWidthText;
    [SerializeField] private float _MoveSpeed;
    public float MoveSpeed { get { return _MoveSpeed; } }
    [SerializeField] private Slider MoveSpeedSlider;
    [SerializeField] private Text MoveSpeedText;
    [SerializeField] private int _RayNum;
    public int RayNum { get { return _RayNum; } }
    [SerializeField] private Slider RayNumSlider;
    [SerializeField] private Text RayNumText;
    [SerializeField] private float _RayDistance;
    public float RayDistance { get { return _RayDistance; } }
    [SerializeField] private Slider RayDistanceSlider;
    [SerializeField] private Text RayDistanceText;
    [SerializeField] private float _RayStartRadius;
    public float RayStartRadius { get { return _RayStartRadius; } }
    [SerializeField] private Slider RayStartRadiusSlider;
    [SerializeField] private Text RayStartRadiusText;
    // Use this for initialization
    void Awake () {
        // A later instance neither registers nor initializes its values.
        if (Instance == null)
        {
            Instance = this;
            ChangeLineWidth();
            ChangeMoveSpeed();
            ChangeRayDistance();
            ChangeRayNum();
            ChangeRayStartRadius();
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    public int GetMaxRayNum()
    {
        // HumanLike sizes its line array from this, so the slider's maximum caps how many rays can
        // be drawn.
        return (int)RayNumSlider.maxValue;
    }

    public void ChangeLineWidth()
    {
        _LineWidth = LineWidthSlider.value;
        // The format pads to two integer digits and three decimals: 1.5 shows as 01.500.
        LineWidthText.text = string.Format("{0:00.000}", _LineWidth);
    }

    public void ChangeMoveSpeed()
    {
        _MoveSpeed = MoveSpeedSlider.value;
        MoveSpeedText.text = string.Format("{0:00.000}", _MoveSpeed);
    }

    public void ChangeRayNum()
    {
        // The cast drops any fraction of the slider value, so 7.9 becomes 7.
        _RayNum = (int)RayNumSlider.value;
        RayNumText.text = string.Format("{0}", _RayNum);
    }

    public void ChangeRayDistance()
    {
        _RayDistance = RayDistanceSlider.value;
        RayDistanceText.text = string.Format("{0:00.000}", _RayDistance);
    }

    public void ChangeRayStartRadius()
    {
        _RayStartRadius = RayStartRadiusSlider.value;
        RayStartRadiusText.text = string.Format("{0:00.000}", _RayStartRadius);
    }
}
