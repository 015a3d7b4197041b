/*
 * Checks what the menu buttons start: the level and HUD after Start, the local player surviving
 * another player's destruction, and the Site URL. It also checks the animation curve helpers
 * directly.
 */
using System;
using System.IO;
using System.Linq;
using EVBERO.Runtime.Extensions.Unity;
using EVBERO.Runtime.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheLevelAndHudAndInitializesThem()
    {
        Play.Start("click Start", "wait 2");

        Assert.NotNull(PlayersManager.LocalPlayerController.InputController);
        Assert.Equal("100/100", Play.Find<TMP_Text>("HPText").text);
        Assert.Equal(1f, Play.Find<Image>("HPFill").fillAmount);
        // All nine slots start with no sprite.
        Assert.Equal(9, Enumerable.Range(0, 9).Count(i => Play.Find<Image>($"Slot{i}").sprite == null));
        Assert.Equal(new[] { "PC_Shot1", "PC_Shot2" }, Play.Icons());
        // Once the level is loaded, the menu object no longer exists.
        Assert.Null(EngineHost.Objects.FirstOrDefault(g => g.name == "Menu"));
    }

    [Fact]
    public void DestroyingAnotherPlayerKeepsTheLocalOne()
    {
        Play.Start("click Start", "wait 2");
        PlayerController local = PlayersManager.LocalPlayerController;
        var prefab = new GameObject("OtherPlayer");
        // The cloned player's controller is disabled before it is instantiated.
        prefab.AddComponent<PlayerController>().enabled = false;
        GameObject other = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);

        UnityEngine.Object.Destroy(other);
        Play.Type("wait 1");
        Assert.Same(local, PlayersManager.LocalPlayerController);
    }

    [Fact]
    public void SiteOpensItsUrl()
    {
        // Console output is captured to read the URL printed by the Site button, and the original
        // writer is restored before the assert.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Play.Start("click Site");
        Console.SetOut(console);
        Assert.Contains(Scenes.SiteUrl, output.ToString());
    }

    [Fact]
    public void CurveHelpersReadTheEndKeysAndMapOntoTheKeySpan()
    {
        var curve = new AnimationCurve(new Keyframe(2, 1), new Keyframe(4, 3), new Keyframe(6, 5));
        Assert.Equal(1f, curve.MinValue());
        Assert.Equal(5f, curve.MaxValue());
        // Keys sit at times 2, 4 and 6 with values 1, 3 and 5; a quarter of the span from 2 to 6
        // is time 3, midway between the first two keys, which gives 2.
        Assert.Equal(2f, curve.EvaluateNormalized(0.25f));
    }
}
