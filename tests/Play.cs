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

    /// <summary>The component of the named object in the hierarchy under the given one.</summary>
    public static T GetComponentInChildrenNamed<T>(this Component root, string name) where T : Component
    {
        if (root.gameObject.name == name)
            return root.GetComponent<T>();
        return Enumerable.Range(0, root.transform.childCount)
            .Select(i => root.transform.GetChild(i).GetComponentInChildrenNamed<T>(name)).FirstOrDefault(c => c != null);
    }
}
