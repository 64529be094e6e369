/*
 * Holds the scene-wide cursor mode and game mode that cursor handlers and agents read through the
 * static Instance, plus the camera used for mouse rays. Mode changes arrive through the public
 * methods, which update the text labels and log the change; agents pick up a new game mode on
 * their next Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour
{
    public enum CursorModeEnum
    {
        Free
        , MoveAgent
        , CreateAgent
        , DeleteAgent
    }

    [SerializeField] private CursorModeEnum _CursorMode;
    public CursorModeEnum CursorMode
    {
        get { return _CursorMode; }
        // Equal values return early, so only real changes are logged.
        private set
        {
            if (_CursorMode == value) { return; }
            Debug.Log(string.Format("Change Cursor Mode {0} -> {1}", _CursorMode.ToString(), value.ToString()));
            _CursorMode = value;
        }
    }
    [SerializeField] private GameModeEnum _GameMode;
    public GameModeEnum GameMode
    {
        get { return _GameMode; }
        // Unlike CursorMode, this logs every assignment, even when the value is unchanged.
        set { Debug.Log(string.Format("Change GameMode {0} -> {1}", _GameMode.ToString(), value.ToString())); _GameMode = value; }
    }
    public enum GameModeEnum
    {
        Play
        , Stop
    }
    public GameObject SelectedObject;
    public Text CursorModeText;
    public Text GameModeText;

    [SerializeField] private Camera _MainCamera;
    public Camera MainCamera
    {
        get { return _MainCamera; }
        set { _MainCamera = value; }
    }


    public static SceneManager Instance { get; private set; }

    public int ScreenWidth;
    public int ScreenHeight;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The scene always starts stopped with the Free cursor, whatever the serialized values
        // are.
        GameMode = GameModeEnum.Stop;
        CursorMode = CursorModeEnum.Free;
        UpdateModeText();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnValueChanged(int result)
    {
        // The int maps by declaration order: 0 Free, 1 MoveAgent, 2 CreateAgent, 3 DeleteAgent.
        CursorMode = (CursorModeEnum)result;
        UpdateModeText();
    }

    public void SetCreateAgentMode()
    {
        CursorMode = CursorModeEnum.CreateAgent;
        UpdateModeText();
    }

    public void SetDeleteAgentMode()
    {
        CursorMode = CursorModeEnum.DeleteAgent;
        UpdateModeText();
    }

    public void SetMoveAgentMode()
    {
        CursorMode = CursorModeEnum.MoveAgent;
        UpdateModeText();
    }

    public void ChangeGameMode()
    {
        if(GameMode == GameModeEnum.Play)
        {
            SetStopMode();
        }
        else
        {
            SetPlayMode();
        }
    }

    public void SetPlayMode()
    {
        GameMode = GameModeEnum.Play;
        // While playing the label reads 停止, and while stopped it reads 再生.
        GameModeText.text = "停止";
    }

    public void SetStopMode()
    {
        GameMode = GameModeEnum.Stop;
        GameModeText.text = "再生";
    }

    public void UpdateModeText()
    {
        CursorModeText.text = CursorMode.ToString();
    }

    public void AllAgentPosReset()
    {
        // Only active objects tagged Agent are found, and those without a HumanLike component are
        // skipped.
        var humans = GameObject.FindGameObjectsWithTag("Agent");
        foreach(var obj in humans)
        {
            var human = obj.GetComponent<HumanLike>();
            if(human != null)
            {
                human.ResetPos();
            }
        }
    }
}
