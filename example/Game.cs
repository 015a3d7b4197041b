// The engine's part: starts the game at scene 0, takes typed device input and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Game
{
    public static void Main()
    {
        Application.targetFrameRate = 50;
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Type(line));
    }

    /// <summary>Resets the engine and starts afresh at the menu.</summary>
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Build();
        EngineHost.Start();
    }

    /// <summary>
    /// One typed line: "&lt;Device&gt;/control" presses a button; with one number it holds a key or button (0 lets go);
    /// with two it sets a 2D control; "click NAME" clicks a button; "wait N" runs N frames and returns the screen.
    /// </summary>
    public static string Type(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            case "wait":
                for (int i = int.Parse(words[1]); i > 0; i--)
                    EngineHost.Frame();
                return Screen();
            case "click":
                Button button = EngineHost.Objects.Where(g => g.activeInHierarchy && g.name == words[1])
                    .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null)
                    return $"no button {words[1]}\n";
                button.onClick.Invoke();
                return "";
            default:
                float Number(int i) => i < words.Length ? float.Parse(words[i]) : 0f;
                InputSystem.Feed(words[0], words.Length == 1 ? null : new Vector2(Number(1), Number(2)));
                return "";
        }
    }

    /// <summary>Each active object of the loaded scenes with its position and what it shows.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder($"--- time {Time.time:F2}\n");
        foreach (GameObject root in EngineHost.Objects.Where(g => g.transform.parent == null))
            Print(root, 0, screen);
        return screen.ToString();
    }

    private static void Print(GameObject gameObject, int depth, StringBuilder screen)
    {
        if (!gameObject.activeSelf)
            return;
        screen.Append(' ', depth * 2).Append(gameObject.name).Append(' ').Append(gameObject.transform.position);
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            screen.Append(component switch
            {
                TMP_Text text => $" text=\"{text.text?.Replace("\r\n", "|")}\"",
                Image image => $" image={(image.sprite == null ? "none" : image.sprite.name)} fill={image.fillAmount:F2}"
                               + (image.color.Equals(Color.white) ? "" : $" color={image.color}"),
                LineRenderer line => $" line=[{string.Join(" ", line.points)}]",
                Animator animator => $" animator(state={animator.state}, trigger={animator.trigger})",
                Behaviour { enabled: false } behaviour => $" off:{behaviour.GetType().Name}",
                _ => ""
            });
        }
        screen.Append('\n');
        for (int i = 0; i < gameObject.transform.childCount; i++)
            Print(gameObject.transform.GetChild(i).gameObject, depth + 1, screen);
    }
}
