// The start: builds the field, then runs one fixed step for each line of standard input.
using System;

var field = new Field();
for (string line; (line = Console.ReadLine()) != null;)
    field.Step(line);
Console.WriteLine($"step counter: {field.env.getTime()}");
foreach (var (name, _, _) in Field.Bots)
{
    var bot = field.Bot(name);
    Console.WriteLine($"{name}: position {bot.transform.localPosition}, forward {bot.transform.forward}, " +
        $"reward {bot.GetCumulativeReward()}, group reward {bot.groupReward}");
}
