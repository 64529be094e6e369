/*
 * Steers an agent toward its MoveTarget by casting a fan of sphere rays each frame, picking the
 * ray end point that leads furthest toward the target and stepping that way. Ray count, length,
 * start offset, speed and line width are copied from HumanLikeManager every frame, and
 * SceneManager's game mode decides whether the agent moves. The rays, the chosen direction and the
 * link from the chosen point to the target are drawn with LineRenderScript children, which hide
 * any line not marked used that frame. In Stop mode the lines still update but the position does
 * not.
 */
using UnityEngine;

/// <summary>
/// 自律的な人間?
/// </summary>
public class HumanLike : MonoBehaviour
{
    public enum PlayModeEnum
    {
        Play
        , Stop
    }
    [SerializeField] private PlayModeEnum _PlayMode;
    public PlayModeEnum PlayMode
    {
        get { return _PlayMode; }
        set
        {
            // UpdatePlayMode sets this every frame, so the guard limits the log to real changes.
            if (_PlayMode == value) { return; }
            Debug.Log(string.Format("Agent Play Mode {0} -> {1}", _PlayMode.ToString(), value.ToString()));
            _PlayMode = value;
        }
    }
    /// <summary>
    /// 目的地
    /// </summary>
    public GameObject MoveTarget;
    public float CheckThreshold;
    /// <summary>
    /// Rayの球体時の半径
    /// </summary>
    public float RaySphereRaduis;
    public float RayStartRadius;
    /// <summary>
    /// Rayの長さ
    /// </summary>
    public float RayDistance;
    /// <summary>
    /// 移動速度
    /// </summary>
    public float MoveSpeed;
    [SerializeField] private float RotateSpeed;
    /// <summary>
    /// Ray数
    /// </summary>
    public int RayNum;
    [SerializeField] private float StopRange;
    [SerializeField] private GameObject StartPos;
    /// <summary>
    /// ランダムでチェックする地点たち
    /// </summary>
    [SerializeField] private Vector3[] CheckPoints;
    /// <summary>
    /// デフォルトのマテリアル
    /// </summary>
    [SerializeField] private Material DefaultMaterial;
    [SerializeField] private Material MoveDirMaterial;
    [SerializeField] private Material DulationMatrial;
    /// <summary>
    /// ヒットしたマテリアル
    /// </summary>
    [SerializeField] private Material HitMaterial;
    [SerializeField] private LayerMask RayMask;

    LineRenderScript MoveDirLine;
    LineRenderScript DulationLine;
    public float initRot;
    LineRenderScript[] Lines;
    float BaseColliderRadius;
    [SerializeField] private CapsuleCollider Collider;
    [SerializeField] private LayerMask GroundLayerMask;
    [SerializeField] private float GroundRayDistance;

    [SerializeField] private float PosDeltaCoeff;
    Vector3 PosBuffer;
    float PosDelta;
    // Use this for initialization
    void Awake()
    {
    }

    /// <summary>
    /// World-space positions mean endpoints set later are not moved by this agent's transform. It
    /// also reads Collider.radius, so Collider must be assigned before Start.
    /// </summary>
    public void SetLineProperty(LineRenderer line, Material material)
    {
        line.positionCount = 2;
        line.material = material;
        line.useWorldSpace = true;
        line.sortingOrder = 2;
        line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        line.receiveShadows = false;
        line.allowOcclusionWhenDynamic = false;
        BaseColliderRadius = Collider.radius;
    }

    // Use this for initialization
    void Start()
    {
        PlayMode = PlayModeEnum.Stop;

        // Replaces the serialized mask with this object's own layer; layer 8 gives 1 << 8 = 256,
        // so rays only hit colliders on that layer.
        RayMask = 1 << gameObject.layer;

        var lineObj = new GameObject();
        lineObj.transform.parent = transform;
        MoveDirLine = lineObj.AddComponent<LineRenderScript>();
        MoveDirLine.SetLineRenderer();
        SetLineProperty(MoveDirLine.LineRenderer, MoveDirMaterial);

        lineObj = new GameObject();
        lineObj.transform.parent = transform;
        DulationLine = lineObj.AddComponent<LineRenderScript>();
        DulationLine.SetLineRenderer();
        SetLineProperty(DulationLine.LineRenderer, DulationMatrial);

        // One line per ray the slider can allow; lines at or above the current RayNum are not
        // marked used and stay hidden.
        Lines = new LineRenderScript[HumanLikeManager.Instance.GetMaxRayNum()];
        RayNum = HumanLikeManager.Instance.RayNum;
        for (int i = 0; i < Lines.Length; i++)
        {
            lineObj = new GameObject();
            lineObj.transform.parent = transform;
            Lines[i] = lineObj.AddComponent<LineRenderScript>();
            Lines[i].SetLineRenderer();
            SetLineProperty(Lines[i].LineRenderer, DefaultMaterial);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePlayMode();
        RayDistance = HumanLikeManager.Instance.RayDistance;
        RayNum = HumanLikeManager.Instance.RayNum;
        RayStartRadius = HumanLikeManager.Instance.RayStartRadius;
        MoveSpeed = HumanLikeManager.Instance.MoveSpeed;
        // With no rays there is nothing to choose from, so the agent neither draws nor moves this
        // frame.
        if(RayNum <= 0)
        {
            return;
        }

        // Reallocated whenever RayNum changes so there is one check point per ray.
        if (CheckPoints == null || CheckPoints.Length != RayNum)
        {
            CheckPoints = new Vector3[RayNum];
        }
        //Current
        for (int i = 0; i < RayNum; i++)
        {
            var dir = transform.forward;
            // Rays are spread evenly around the vertical axis from initRot; RayNum 8 with initRot
            // 0 gives 0, 45, ..., 315 degrees from forward.
            dir = Quaternion.Euler(0, initRot + 360f / RayNum * i, 0) * dir;
            Ray ray = new Ray();
            ray.origin = transform.position + dir * RayStartRadius;
            ray.direction = dir;
            RaycastHit hit;
            // A hit ends the check point at the contact point; a miss puts it at full RayDistance
            // from the ray origin.
            if (Physics.SphereCast(ray.origin, RaySphereRaduis, ray.direction, out hit, RayDistance, RayMask, QueryTriggerInteraction.Collide))
            {
                CheckPoints[i] = hit.point;
                Lines[i].LineRenderer.material = HitMaterial;
            }
            else
            {
                CheckPoints[i] = ray.origin + ray.direction * RayDistance;
                Lines[i].LineRenderer.material = DefaultMaterial;
            }

            Debug.DrawLine(transform.position + ray.direction * RayStartRadius, CheckPoints[i], Color.red);
            Lines[i].UseLine();
            var line = Lines[i].LineRenderer;
            line.endWidth = line.startWidth = HumanLikeManager.Instance.LineWidth;
            Lines[i].LineRenderer.SetPosition(0, ray.origin);
            Lines[i].LineRenderer.SetPosition(1, ray.origin + ray.direction * RayDistance);
        }
        //Next
        float maxMatchNewDir = 0.0f;
        int maxMatchIndex = 0;
        var result = Vector3.zero;
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            // Both vectors point from the target side back to the agent, so their dot product is
            // how far the check point lies toward the target. newDir is not normalized, so farther
            // points score higher: agent at the origin and target at (0,0,10) give targetDir
            // (0,0,-1); a point at (0,0,3) scores 3, one at (3,0,0) scores 0.
            var targetDir = transform.position - MoveTarget.transform.position;
            targetDir = targetDir.normalized;
            var newDir = transform.position - CheckPoints[i];
            var match = Vector3.Dot(newDir, targetDir);
            // Starting from 0 with a strict comparison, a point must score above zero, and ties
            // keep the earlier index.
            if (maxMatchNewDir < match)
            {
                maxMatchNewDir = match;
                maxMatchIndex = i;
                result = CheckPoints[i] - transform.position;
            }
        }

        // If no point scored above zero, result stays zero, Normalize leaves it zero and next
        // equals the current position, so the agent stays put; index 0 is then used for the drawn
        // link.
        result.Normalize();
        // Step length is MoveSpeed times frame time; MoveSpeed 2 at 0.02 s gives 0.04 units.
        var next = transform.position + result * MoveSpeed * Time.deltaTime;
        var nextRayStart = transform.position + result * RayStartRadius;
        var nextRayDulation = nextRayStart + result * RayDistance;
        // The 0.05 lift only touches drawn endpoints; the stop check below zeroes y anyway.
        nextRayStart.y += 0.05f;
        nextRayDulation.y += 0.05f;
        var dulationEnd = MoveTarget.transform.position;
        dulationEnd.y += 0.05f;
        var dulationStart = CheckPoints[maxMatchIndex];
        dulationStart.y += 0.05f;

        Debug.DrawLine(CheckPoints[maxMatchIndex], MoveTarget.transform.position, Color.blue);
        DulationLine.UseLine();
        var dulationLine = DulationLine.LineRenderer;
        dulationLine.endWidth = dulationLine.startWidth = HumanLikeManager.Instance.LineWidth;
        DulationLine.LineRenderer.SetPosition(0, dulationStart);
        DulationLine.LineRenderer.SetPosition(1, dulationEnd);

        Debug.DrawLine(nextRayStart, nextRayDulation, Color.green);
        MoveDirLine.UseLine();
        var moveDirLine = MoveDirLine.LineRenderer;
        moveDirLine.endWidth = moveDirLine.startWidth = HumanLikeManager.Instance.LineWidth;
        MoveDirLine.LineRenderer.SetPosition(0, nextRayStart);
        MoveDirLine.LineRenderer.SetPosition(1, nextRayDulation);

        if (PlayMode != PlayModeEnum.Play)
        {
            return;
        }

        Debug.DrawLine(transform.position, transform.position + -transform.up * GroundRayDistance, Color.green);
        // Movement needs ground within GroundRayDistance below the agent; otherwise the step is
        // skipped.
        if (!Physics.Raycast(transform.position, -transform.up, GroundRayDistance, GroundLayerMask.value))
        {
            return;
        }

        var toTarget = dulationEnd - transform.position;
        toTarget.y = 0.0f;
        // Distance to the goal is measured on the horizontal plane; StopRange 0.5 stops the agent
        // within 0.5 units, compared as squared length against 0.25.
        if (toTarget.sqrMagnitude <= StopRange * StopRange)
        {
            return;
        }
        
        // PosDelta keeps the last nonzero change since PosBuffer, which OnDrawGizmos draws as a
        // sphere radius.
        if (transform.position != PosBuffer)
        {
            PosDelta = (transform.position - PosBuffer).magnitude;
        }
        PosBuffer = transform.position;

        transform.position = next;
    }

    void OnDrawGizmos()
    {
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            Gizmos.DrawWireSphere(CheckPoints[i], RaySphereRaduis);
        }
        Gizmos.DrawWireSphere(transform.position, PosDelta);
    }

    void RotateTarget(Vector3 target)
    {
        //目的地方向へ向く
        var deltaDir = target - transform.position;
        // Vector3.Angle is unsigned, 0 to 180, so the turn is at most RotateSpeed degrees per
        // second about the up axis.
        var angle = Vector3.Angle(transform.forward, deltaDir);
        transform.Rotate(Vector3.up, Mathf.Clamp(angle, -RotateSpeed, RotateSpeed) * Time.deltaTime);
    }

    public void ResetPos()
    {
        // Resetting PosBuffer too makes the next PosDelta measure from the start position, not
        // from before the jump.
        transform.position = StartPos.transform.position;
        PosDelta = 0.0f;
        PosBuffer = transform.position;
    }

    public void UpdatePlayMode()
    {
        var sceneManager = SceneManager.Instance;
        if(sceneManager.GameMode == SceneManager.GameModeEnum.Play)
        {
            SetPlayMode();
        }
        else
        {
            SetStopMode();
        }
    }

    public void SetPlayMode()
    {
        PlayMode = PlayModeEnum.Play;
    }

    public void SetStopMode()
    {
        PlayMode = PlayModeEnum.Stop;
    }
}
