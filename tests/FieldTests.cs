/*
 * Checks the field's rules end to end: each test builds a fresh Field, feeds it Step lines and
 * reads back positions, facings, rewards and env's step counter. Started runs one empty step so
 * that every bot's first RequestDecision has begun its episode before the test acts. The helpers
 * compare vectors to four decimals, give the forward vector for a turn about y, and check bots
 * against their start or whether they have turned.
 */
using System;
using Unity.MLAgents.Actuators;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the engine's keyboard, run one at a time.
public class FieldTests
{
    static Field Started()
    {
        var field = new Field();
        field.Step("");
        return field;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 4);
        Assert.Equal(expected.y, actual.y, 4);
        Assert.Equal(expected.z, actual.z, 4);
    }

    static Vector3 Facing(double degrees) =>
        new Vector3((float)Math.Sin(degrees * Math.PI / 180), 0, (float)Math.Cos(degrees * Math.PI / 180));

    static void AllAtStart(Field field)
    {
        foreach (var (name, start, angle) in Field.Bots)
        {
            Near(start, field.Bot(name).transform.localPosition);
            Near(Facing(angle), field.Bot(name).transform.forward);
        }
    }

    /// <summary>
    /// Bots start facing plus or minus z, so forward.x is 0; one step with D held turns a bot 3.6
    /// degrees (180 * 0.02), giving about 0.063.
    /// </summary>
    static bool Turned(Field field, string name) => Math.Abs(field.Bot(name).transform.forward.x) > 0.01f;

    [Fact]
    public void TimeLimitEndsBothGroupsAfter2500Steps()
    {
        // Started is step 1 and the loop ends at step 2500, so the turn and touch reward from step
        // 2 must still be there until the 2501st step resets everything.
        var field = Started();
        field.Step("D ball>red1");
        field.env.rewardRed();
        for (int i = 3; i <= 2500; i++)
            field.Step("");
        Assert.True(Turned(field, "blue2") && field.Bot("red1").GetCumulativeReward() > 0);
        field.Step("");
        Assert.Equal(0, field.env.getTime());
        AllAtStart(field);
        foreach (var (name, _, _) in Field.Bots)
            Assert.Equal(0, field.Bot(name).GetCumulativeReward() + field.Bot(name).groupReward);
    }

    [Theory]
    [InlineData("red", 1)]
    [InlineData("blue", -1)]
    [InlineData("green", 0)]
    public void BallInGoalRewardsByTagAndResets(string tag, int redSign)
    {
        var field = Started();
        Field.Wire(field.objects["redgoal"].GetComponent<GoalPost>(), "mytag", tag);
        field.Step("D");
        field.Step("ball>redgoal");
        // The goal comes on step 3, so the expected reward is 1 - 3/2500 = 0.9988.
        float reward = 1f - 3 / 2500f;
        Assert.Equal(redSign * reward, field.Bot("red2").groupReward);
        Assert.Equal(-redSign * reward, field.Bot("blue2").groupReward);
        Assert.Equal(0, field.env.getTime());
        // Only red1 and blue1, the goal's wired bots, are expected back at their start heading;
        // red2 keeps the turn from the D step.
        Assert.False(Turned(field, "red1") || Turned(field, "blue1"));
        Assert.True(Turned(field, "red2"));
    }

    [Theory]
    [InlineData("ball")]
    [InlineData("red1")]
    [InlineData("blue1")]
    public void FallFloorResetsWatchedBotsAndBall(string who)
    {
        var field = Started();
        // Moved off centre so that a z of 0 afterwards shows the ball was put back.
        field.objects["ball"].transform.localPosition = new Vector3(5, 0, 5);
        field.Step($"D {who}>floor");
        Assert.False(Turned(field, "red1") || Turned(field, "blue1"));
        Assert.Equal(0, field.objects["ball"].transform.localPosition.z);
        Assert.True(Turned(field, "red2"));
    }

    [Theory]
    [InlineData("blue1>redgoal")]
    [InlineData("red2>floor")]
    [InlineData("blue1>red1")]
    public void OtherObjectsEnteringChangeNothing(string entry)
    {
        var field = Started();
        field.Step("D " + entry);
        Assert.True(Turned(field, "red1") && Turned(field, "blue1"));
        Assert.Equal(2, field.env.getTime());
        Assert.Equal(0, field.Bot("red1").GetCumulativeReward() + field.Bot("red1").groupReward);
    }

    [Fact]
    public void EpisodeBeginsAtStartWithBallStopped()
    {
        var field = new Field();
        var ball = field.objects["ball"];
        // The first episode begin must undo all of this; had the pending force survived into the
        // physics pass, velocity would be 0.02 per axis.
        ball.transform.localPosition = new Vector3(5, 5, 5);
        ball.GetComponent<Rigidbody>().velocity = new Vector3(1, 1, 1);
        ball.GetComponent<Rigidbody>().AddForce(new Vector3(1, 1, 1));
        field.objects["red1"].transform.localPosition = new Vector3(9, 9, 9);
        field.Step("");
        AllAtStart(field);
        Near(Vector3.zero, ball.GetComponent<Rigidbody>().velocity);
        Assert.InRange(ball.transform.localPosition.x, -1, 1);
        Assert.Equal(0, ball.transform.localPosition.y + ball.transform.localPosition.z);
    }

    [Theory]
    [InlineData(0, 0, 0, 0)]
    [InlineData(1, 0, 1, 0)]
    [InlineData(2, 0, -1, 0)]
    [InlineData(0, 1, 0, -1)]
    [InlineData(0, 2, 0, 1)]
    public void ActionsPushAlongFacingAndTurn(int move, int turn, int push, int right)
    {
        var bot = Started().Bot("blue1");
        bot.OnActionReceived(new ActionBuffers(move, turn));
        // blue1 faces -z, so each unit of push is a force of 0.02 * 5000 = 100 along -z: move 1
        // gives (0, 0, -100), move 2 gives (0, 0, 100); turn 2 turns 3.6 degrees one way, turn 1
        // the other.
        Near(new Vector3(0, 0, -push * Time.deltaTime * Field.AgentVel), bot.gameObject.GetComponent<Rigidbody>().GetAccumulatedForce());
        Near(Facing(180 + right * Field.AngularVel * Time.deltaTime), bot.transform.forward);
    }

    [Theory]
    [InlineData("WSAD", 1, 1)]
    [InlineData("SD", 2, 2)]
    [InlineData("", 0, 0)]
    public void KeyboardGivesWOverSAndAOverD(string keys, int move, int turn)
    {
        // W wins over S and A over D: WSAD gives move 1 and turn 1, SD gives 2 and 2.
        var actions = new ActionBuffers(new int[2]);
        var field = Started();
        field.Step(keys);
        field.Bot("red1").Heuristic(in actions);
        Assert.Equal(new[] { move, turn }, actions.DiscreteActions);
    }

    [Fact]
    public void BallTouchRewardsTheBot()
    {
        var field = Started();
        field.Step("ball>red1");
        Assert.Equal(4e-4f, field.Bot("red1").GetCumulativeReward());
    }

    [Theory]
    [InlineData(180, true)]
    [InlineData(120, false)]
    public void UpsideDownBotIsPutBackAtStart(float roll, bool reset)
    {
        var field = Started();
        var bot = field.Bot("red1").transform;
        var ball = field.objects["ball"].transform;
        bot.localPosition = ball.localPosition = new Vector3(3, 0, 3);
        bot.localRotation = Quaternion.Euler(0, 0, roll);
        field.Step("");
        // Rolled 180 degrees, up.y is -1 and the bot must come back to red1's start upright;
        // rolled 120, up.y is cos 120 = -0.5 and it stays at z 3.
        Assert.Equal(reset ? 1 : Math.Cos(roll * Math.PI / 180), bot.up.y, 4);
        Assert.Equal(reset ? -5f : 3f, bot.localPosition.z);
        Near(new Vector3(3, 0, 3), ball.localPosition);
    }
}
