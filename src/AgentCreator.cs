/*
 * Spawns an agent and its goal at a point and links them; the first instance registers as the
 * static Instance that FloorCursorHandler calls.
 */
using UnityEngine;

/// <summary>
/// エージェントを生成するクラス
/// </summary>
public class AgentCreator : MonoBehaviour
{
    public static AgentCreator Instance { get; private set; }

    [SerializeField] private GameObject AgentPrefab;
    [SerializeField] private GameObject GoalPrefab;

    private void Awake()
    {
        //自身をシングルトンに
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Create(Vector3 pos)
    {
        Debug.Log("Create Agent Pos : " + pos);
        var agent = Instantiate(AgentPrefab, pos, Quaternion.identity);
        // Identity rotation makes the agent face world +Z, so pos (2,0,3) puts the goal at
        // (2,0,4).
        var goal = Instantiate(GoalPrefab, pos + agent.transform.forward * 1.0f, Quaternion.identity);
        agent.GetComponent<LineScript>().Target = goal;
        agent.GetComponentInChildren<HumanLike>().MoveTarget = goal;
    }
}
