using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example as a player would: start afresh, type lines, read the objects of the screen.</summary>
public static class Play
{
    public static string Start(params string[] lines)
    {
        Game.Start();
        return Type(lines);
    }

    public static string Type(params string[] lines) => string.Concat(lines.Select(Game.Type));

    public static T Find<T>(string name) where T : Component =>
        EngineHost.Objects.Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
}
