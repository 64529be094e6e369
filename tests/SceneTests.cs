/*
 * Drives the agent editor scene through typed command lines such as buttons, dropdown indices,
 * screen clicks, mouse moves, presses, slider values and frame counts, all passed to
 * Program.Execute, then checks the resulting positions, colours, texts and line renderers. Helpers
 * turn floor coordinates into screen clicks and gather every object tagged Agent as its HumanLike.
 * The scene is shared global state reached through singletons and tag lookups, so tests must not
 * overlap, and the constructor rebuilds it before each one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs typed lines on a fresh copy of the start's scene. Screen (400, 300) is the floor's
/// (0, 0, 0) and 30 pixels are 1 unit; screen up is +Z. The wall stands at x 5.5 to 6.5, z -4 to 4.
/// </summary>
public class SceneTests
{
    public SceneTests()
    {
        // xUnit constructs the class once per test, so Build runs before every test.
        Program.Build();
    }

    static void Type(params string[] lines)
    {
        // Lines run in the order given, so a mode change has to be typed before the click or drag
        // that relies on it.
        foreach (var line in lines) { Program.Execute(line); }
    }

    static HumanLike[] Walkers()
    {
        // The tagged object carries HumanLike itself; its parent is what the tests call the agent,
        // which holds the renderer, the LineScript and the goal line.
        return GameObject.FindGameObjectsWithTag("Agent").Select(o => o.GetComponent<HumanLike>()).ToArray();
    }

    /// <summary>
    /// Creates an agent at floor (x, z) and leaves CreateAgent mode.
    /// </summary>
    static HumanLike CreateAgent(int x, int z)
    {
        // For floor (1, 2) this clicks screen 430 360, and "dropdown 0" then leaves create mode so
        // that later clicks make no further agents.
        Type("button create", string.Format("click {0} {1}", 400 + 30 * x, 300 + 30 * z), "dropdown 0");
        return Walkers().Last();
    }

    static void At(Vector3 expected, Vector3 actual)
    {
        // Compares the formatted text rather than the floats, so two vectors match whenever
        // Vector3.ToString rounds them to the same digits.
        Assert.Equal(expected.ToString(), actual.ToString());
    }

    static Color ColourOf(GameObject obj)
    {
        return obj.GetComponent<Renderer>().material.color;
    }

    static int VisibleLines(HumanLike walker)
    {
        return walker.GetComponentsInChildren<LineRenderer>().Count(l => l.enabled);
    }

    [Fact]
    public void StartsStoppedInFreeModeWithTheSliderValues()
    {
        Assert.Equal(SceneManager.GameModeEnum.Stop, SceneManager.Instance.GameMode);
        Assert.Equal("Free", SceneManager.Instance.CursorModeText.text);
        Assert.Equal("再生", SceneManager.Instance.GameModeText.text);
        // The texts are in the order line width, move speed, ray count, ray distance and ray start
        // radius, as the slider test's changed values show.
        Assert.Equal(new[] { "00.100", "02.000", "8", "03.000", "00.500" }, Program.SliderTexts.Select(t => t.text));
        Assert.Equal(8, HumanLikeManager.Instance.RayNum);
    }

    [Fact]
    public void DropdownAndButtonsSetTheCursorModeAndItsText()
    {
        Type("dropdown 3");
        Assert.Equal(SceneManager.CursorModeEnum.DeleteAgent, SceneManager.Instance.CursorMode);
        Type("button create");
        Assert.Equal("CreateAgent", SceneManager.Instance.CursorModeText.text);
        Type("button move");
        Assert.Equal("MoveAgent", SceneManager.Instance.CursorModeText.text);
        // While in delete mode, dropdown 1 switches to move mode, so the text ends up reading
        // MoveAgent.
        Type("button delete", "dropdown 1");
        Assert.Equal("MoveAgent", SceneManager.Instance.CursorModeText.text);
    }

    [Fact]
    public void ClickInCreateModePutsAnAgentAimedAtAGoalOneUnitAlongZ()
    {
        var walker = CreateAgent(1, 2);
        var agent = walker.transform.parent.gameObject;
        At(new Vector3(1, 0, 2), agent.transform.position);
        At(new Vector3(1, 0, 3), walker.MoveTarget.transform.position);
        Assert.Same(walker.MoveTarget, agent.GetComponent<LineScript>().Target);
    }

    [Fact]
    public void ClickOutsideCreateModeCreatesNothing()
    {
        // Clicks the floor origin while still in Free mode.
        Type("click 400 300");
        Assert.Empty(Walkers());
    }

    [Fact]
    public void CursorMarkerFollowsTheMouseOverTheFloor()
    {
        Type("move 460 240");
        // (460 - 400) / 30 = 2 and (240 - 300) / 30 = -2 give floor (2, 0, -2).
        At(new Vector3(2, 0, -2), Program.CursorMarker.transform.position);
    }

    [Fact]
    public void HoverHighlightsAgentsInMoveAndDeleteModeAndGoalsOnlyInMoveMode()
    {
        var agent = CreateAgent(0, 0).transform.parent.gameObject;
        var goal = Walkers()[0].MoveTarget;
        // The agent sits at screen 400 300 and its goal at 400 330, which is z 1; each frame step
        // lets the hover colouring update.
        Type("button delete", "move 400 300", "frames 1");
        Assert.Equal(Color.red, ColourOf(agent));
        Type("move 400 330", "frames 1");
        Assert.Equal(Color.white, ColourOf(agent));
        Assert.Equal(Color.white, ColourOf(goal));
        Type("button move", "frames 1");
        Assert.Equal(Color.red, ColourOf(goal));
        Type("dropdown 0", "move 400 300", "frames 1");
        Assert.Equal(Color.white, ColourOf(agent));
    }

    [Fact]
    public void DragInMoveModeCarriesAgentsAndGoalsUntilRelease()
    {
        var walker = CreateAgent(0, 0);
        var agent = walker.transform.parent.gameObject;
        // The 90 pixel drag is 3 units, and the walker keeps its height of 1 above the agent.
        Type("button move", "move 400 300", "down", "move 490 300");
        At(new Vector3(3, 0, 0), agent.transform.position);
        At(new Vector3(3, 1, 0), walker.transform.position);
        Assert.Equal(Color.blue, ColourOf(agent));
        Type("up", "move 400 300");
        At(new Vector3(3, 0, 0), agent.transform.position);
        Assert.Equal(Color.white, ColourOf(agent));

        // Grabs the goal at z 1 and drags it 60 pixels, which is 2 units, to z 3.
        Type("move 400 330", "down", "move 400 390", "up");
        At(new Vector3(0, 0, 3), walker.MoveTarget.transform.position);
    }

    [Fact]
    public void DeleteModeRemovesAClickedAgentWithItsGoalButNoGoal()
    {
        var walker = CreateAgent(0, 0);
        var goal = walker.MoveTarget;
        // Clicking the goal in delete mode leaves it in place.
        Type("button delete", "click 400 330");
        Assert.False(goal == null);
        Type("click 400 300");
        Assert.Empty(Walkers());
        // Unity's == treats destroyed objects as null, so both the walker and its goal are gone.
        Assert.True(walker == null && goal == null);
    }

    [Fact]
    public void PlayButtonTogglesTheGameModeAndEveryAgentFollows()
    {
        var walkers = new[] { CreateAgent(0, 0), CreateAgent(-3, 0) };
        Type("button play", "frames 1");
        Assert.Equal("停止", SceneManager.Instance.GameModeText.text);
        Assert.All(walkers, w => Assert.Equal(HumanLike.PlayModeEnum.Play, w.PlayMode));
        Type("button play", "frames 1");
        Assert.Equal("再生", SceneManager.Instance.GameModeText.text);
        Assert.All(walkers, w => Assert.Equal(HumanLike.PlayModeEnum.Stop, w.PlayMode));
    }

    [Fact]
    public void WalkerMovesAtTheSetSpeedOnlyWhilePlayingAndStopsWithinTheStopRange()
    {
        var walker = CreateAgent(0, 0);
        Type("frames 5");
        At(new Vector3(0, 1, 0), walker.transform.position);
        Type("button play", "frames 1");
        // At the default speed of 2, one frame moves 2/60 of a unit, so each frame is taken as
        // 1/60 of a second.
        Assert.Equal(2f / 60, walker.transform.position.z, 4);
        Type("frames 60");
        // At that rate 61 frames could cover about 2 units, yet the walker stops about 0.5 short
        // of its goal at z 1.
        Assert.InRange(walker.transform.position.z, 0.49f, 0.52f);
    }

    [Fact]
    public void WalkerDoesNotMoveWithNoFloorWithinReach()
    {
        var walker = CreateAgent(0, 0);
        // Lifts the walker from its usual height of 1 to 3.5.
        walker.transform.position = new Vector3(0, 3.5f, 0);
        Type("button play", "frames 10");
        At(new Vector3(0, 3.5f, 0), walker.transform.position);
    }

    [Fact]
    public void RaysThatHitTheWallTurnTheWalkerAsideAndShowTheHitMaterial()
    {
        var walker = CreateAgent(4, 0);
        // The agent is at screen 520 300. Its goal at 520 330 is dragged to 640 300, which is
        // floor (8, 0, 0), beyond the wall.
        Type("button move", "move 520 330", "down", "move 640 300", "up", "button play", "frames 1");
        At(new Vector3(8, 0, 0), walker.MoveTarget.transform.position);
        Assert.True(walker.transform.position.z > 0.02f, "the straight way is blocked, so the step goes aside");
        // Leaves out the two lines that are not rays, picking them out by their material names.
        var rays = walker.GetComponentsInChildren<LineRenderer>().Where(l => l.enabled && l.material.name != "MoveDir" && l.material.name != "Dulation");
        Assert.Contains(rays, l => l.material.name == "Hit");
        Assert.Contains(rays, l => l.material.name == "Default");
    }

    [Fact]
    public void SlidersSetTheirTextsAndAgentsTakeTheValuesNextFrame()
    {
        var walker = CreateAgent(0, 0);
        Type("slider movespeed 6", "slider raynum 4", "slider raydistance 1.5", "slider linewidth 0.25", "slider raystartradius 0.75");
        Assert.Equal(new[] { "00.250", "06.000", "4", "01.500", "00.750" }, Program.SliderTexts.Select(t => t.text));
        Type("frames 1");
        // Line width is not stored on the walker, so it is checked on a line renderer instead.
        Assert.Equal(new object[] { 6f, 4, 1.5f, 0.75f }, new object[] { walker.MoveSpeed, walker.RayNum, walker.RayDistance, walker.RayStartRadius });
        Assert.Equal(0.25f, walker.GetComponentInChildren<LineRenderer>().startWidth);
    }

    [Fact]
    public void ResetSendsEveryWalkerBackToItsStart()
    {
        var walker = CreateAgent(0, 0);
        Type("button play", "frames 10", "button reset");
        At(new Vector3(0, 1, 0), walker.transform.position);
    }

    [Fact]
    public void AgentShowsARayLinePerRayAndALineToItsGoal()
    {
        var walker = CreateAgent(0, 0);
        Type("frames 1");
        // Counts one line per ray plus two more, the ones that use the MoveDir and Dulation
        // materials.
        Assert.Equal(8 + 2, VisibleLines(walker));
        Type("slider raynum 3", "frames 1");
        Assert.Equal(3 + 2, VisibleLines(walker));
        var line = walker.transform.parent.GetComponent<LineRenderer>();
        // The parent's own line runs from the agent to its goal, lifted 0.05 above the floor.
        At(new Vector3(0, 0.05f, 0), line.GetPosition(0));
        At(new Vector3(0, 0.05f, 1), line.GetPosition(1));
    }

    [Fact]
    public void AgentWalksAgainAfterTheRayCountWasZero()
    {
        var walker = CreateAgent(0, 0);
        // At 2/60 per frame, covering 0.5 units takes about 15 frames, so 40 frames is enough to
        // reach the stop point if walking resumes after the ray count returns to 8.
        Type("slider raynum 0", "frames 1", "slider raynum 8", "button play", "frames 40");
        Assert.InRange(walker.transform.position.z, 0.49f, 0.52f);
        Assert.Equal(10, VisibleLines(walker));
    }
}
