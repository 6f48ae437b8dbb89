// Plays the Unity editor's and engine's part: builds the two-a-side field as its scene would and
// runs it one fixed step at a time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Field
{
    public const float AgentVel = 5000, AngularVel = 180;
    // Each bot's start point and its turn about y: red faces +z, blue -z.
    public static readonly (string name, Vector3 start, float angle)[] Bots =
    {
        ("red1", new Vector3(-2, 0, -5), 0), ("red2", new Vector3(2, 0, -5), 0),
        ("blue1", new Vector3(2, 0, 5), 180), ("blue2", new Vector3(-2, 0, 5), 180),
    };
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    public readonly Environment env;

    public Field()
    {
        // Order matters because Wire stores whatever value it gets, and Bot gives null for a name
        // not yet made: ball and goals come before the bots, the bots before env, and env before
        // the goals and floor.
        var ball = Make("ball", Vector3.zero);
        ball.AddComponent<Rigidbody>();
        var redgoal = Make("redgoal", new Vector3(0, 0, 10));
        var bluegoal = Make("bluegoal", new Vector3(0, 0, -10));
        foreach (var (name, start, angle) in Bots)
        {
            var bot = Make(name, start);
            bot.transform.localRotation = Quaternion.Euler(0, angle, 0);
            bot.AddComponent<Rigidbody>();
            // A bot whose name starts with 'r' is handed the goal at z = 10, a blue bot the one at
            // z = -10.
            Wire(bot.AddComponent<SoccerBotAgent>(), "init_agent_pos", start, "init_agent_angle", new Vector3(0, angle, 0),
                "ball", ball, "ballTransform", ball.transform, "ball_rb", ball.GetComponent<Rigidbody>(), "init_ball_pos", Vector3.zero,
                "goalTransform", (name[0] == 'r' ? redgoal : bluegoal).transform, "agent_vel", AgentVel, "angular_vel", AngularVel);
        }
        env = Wire(Make("env", Vector3.zero).AddComponent<Environment>(),
            "botred1", Bot("red1"), "botred2", Bot("red2"), "botblue1", Bot("blue1"), "botblue2", Bot("blue2"));
        Wire(redgoal.AddComponent<GoalPost>(), "mytag", "red", "my_bot", Bot("red1"), "opponent_bot", Bot("blue1"), "ball", ball, "env", env);
        Wire(bluegoal.AddComponent<GoalPost>(), "mytag", "blue", "my_bot", Bot("blue1"), "opponent_bot", Bot("red1"), "ball", ball, "env", env);
        Wire(Make("floor", new Vector3(0, -5, 0)).AddComponent<FallFloor>(), "botRed", Bot("red1"), "botBlue", Bot("blue1"), "ball", ball);
        // Sent only after all wiring, so every Start sees its fields set.
        Send("Start");
    }

    /// <summary>
    /// Null for an unknown name, which sends a flip of an unknown bot to the error message.
    /// </summary>
    public SoccerBotAgent Bot(string name) => objects.TryGetValue(name, out var o) ? o.GetComponent<SoccerBotAgent>() : null;

    // Sets serialized fields by name, as the scene does.
    public static T Wire<T>(T component, params object[] namesAndValues)
    {
        // Arguments alternate field name and value; GetField looks only at non-public instance
        // fields of the static type T, so a name it can't find makes SetValue throw.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            typeof(T).GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, namesAndValues[i + 1]);
        return component;
    }

    // One fixed step. Words: keys held (letters of WASD), OBJECT>TRIGGER entries, flip:BOT.
    public void Step(string line)
    {
        // Keys count as held for this one step only.
        Input.held.Clear();
        var entries = new List<(GameObject who, GameObject trigger)>();
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var names = word.Split('>');
            // A word made only of W, A, S and D, such as WSAD, trims to empty and adds each
            // letter's key; flip:red1 rolls red1 half a turn about z; red1>floor queues red1's
            // entry into floor's trigger.
            if (word.Trim("WASD".ToCharArray()) == "")
                foreach (var key in word)
                    Input.held.Add(Enum.Parse<KeyCode>(key.ToString()));
            else if (word.StartsWith("flip:") && Bot(word.Substring(5)) is SoccerBotAgent flipped)
                flipped.transform.localRotation *= Quaternion.Euler(0, 0, 180);
            else if (names.Length == 2 && objects.ContainsKey(names[0]) && objects.ContainsKey(names[1]))
                entries.Add((objects[names[0]], objects[names[1]]));
            else
                Console.WriteLine($"no such key, object or bot: {word}");
        }
        // Order of a step: FixedUpdate, one decision per bot, whose heuristic can read the keys
        // set above, then physics moves the bodies, then the queued trigger entries, then Update.
        Send("FixedUpdate");
        foreach (var (name, _, _) in Bots)
            Bot(name).RequestDecision();
        // Only objects with a Rigidbody move, the ball and the bots, each by Time.deltaTime.
        foreach (var o in objects.Values)
            o.GetComponent<Rigidbody>()?.Step(Time.deltaTime);
        // Every object from Make has a Collider, so the trigger always receives one.
        foreach (var (who, trigger) in entries)
            trigger.SendMessage("OnTriggerEnter", who.GetComponent<Collider>());
        Send("Update");
    }

    GameObject Make(string name, Vector3 position)
    {
        // Assigning through the indexer means a repeated name replaces the earlier entry.
        var o = objects[name] = new GameObject();
        o.transform.localPosition = position;
        o.AddComponent<Collider>();
        return o;
    }

    void Send(string message)
    {
        foreach (var o in objects.Values)
            o.SendMessage(message);
    }
}
