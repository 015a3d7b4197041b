using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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

    /// <summary>Runs one frame at a time until the condition holds, for at most 2000 frames.</summary>
    public static void WaitUntil(System.Func<bool> condition)
    {
        for (int frame = 0; frame < 2000 && !condition(); frame++)
            Type("wait 1");
    }

    /// <summary>The sprites of the shown input icons of the HUD's item slots.</summary>
    public static string[] Icons() => EngineHost.Objects.Where(g => g.name == "InputIcon" && g.activeSelf)
        .Select(g => g.GetComponent<Image>().sprite.name).ToArray();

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
