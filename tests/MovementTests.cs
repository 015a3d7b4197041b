/*
 * Plays the game through Play to check the player's movement: walking, jumping, dashing, and the
 * switch between keyboard and gamepad control schemes. Each test holds keys for counted frames and
 * reads the local player's position or its input state.
 */
using EVBERO.Runtime.Player;
using UnityEngine;
using Xunit;

public class MovementTests
{
    private static Vector3 Position => PlayersManager.LocalPlayerController.transform.position;

    [Fact]
    public void WalkingMovesAlongTheInputOnTheGroundAndStopsOnRelease()
    {
        // Holding D for 25 frames moves the player 2.3 to 2.5 units; a y of 1 means standing on
        // the ground.
        Play.Start("click Start", "wait 2", "<Keyboard>/d 1", "wait 25");
        Assert.InRange(Position.x, 2.3f, 2.5f);
        Assert.Equal(1f, Position.y, 3);

        // One frame after release the player has stopped; 11 frames of the stick held up then move
        // it only along z, by about 1.
        Play.Type("<Keyboard>/d 0", "wait 1");
        float stoppedAt = Position.x;
        Play.Type("wait 10", "<Gamepad>/leftStick 0 1", "wait 11");
        Assert.Equal(stoppedAt, Position.x);
        Assert.InRange(Position.z, 0.9f, 1.1f);
    }

    [Fact]
    public void JumpsUpToTheMaximumInTheAirAndTheCountResetsOnLanding()
    {
        // The first step after the level starts finds the controller not yet grounded: no jump before it.
        Play.Start("click Start", "wait 3", "<Keyboard>/space", "wait 10");
        Assert.True(Position.y > 1.3f);

        Play.Type("<Keyboard>/space", "wait 40");
        float beforeThirdPress = Position.y;
        // Two jumps have been used, so the third press in the air does not lift the player, who
        // keeps falling.
        Play.Type("<Keyboard>/space", "wait 2");
        Assert.True(Position.y < beforeThirdPress);

        // After 100 frames the player has landed at y = 1, and a jump works again.
        Play.Type("wait 100");
        Assert.Equal(1f, Position.y, 3);
        Play.Type("<Keyboard>/space", "wait 5");
        Assert.True(Position.y > 1.2f);
    }

    [Fact]
    public void DashesAlongTheInputThenWaitsForItsCooldownAndNeedsInput()
    {
        Play.Start("click Start", "wait 2", "<Keyboard>/d 1", "wait 1");
        float start = Position.x;
        // A dash covers 4.5 to 5.2 units in 15 frames; pressing again straight away only walks,
        // 1.4 to 1.6 units.
        Play.Type("<Keyboard>/leftShift", "wait 15");
        Assert.InRange(Position.x - start, 4.5f, 5.2f);

        start = Position.x;
        Play.Type("<Keyboard>/leftShift", "wait 15");
        Assert.InRange(Position.x - start, 1.4f, 1.6f);

        // After release and a 60-frame wait, a dash with no movement input leaves x unchanged.
        Play.Type("<Keyboard>/d 0", "wait 60");
        start = Position.x;
        Play.Type("<Keyboard>/leftShift", "wait 15");
        Assert.Equal(start, Position.x);
    }

    [Fact]
    public void InputFromTheOtherSchemesDeviceSwitchesTheGroupSizeAndIcons()
    {
        // A gamepad button switches to the Console scheme, which uses groups of four and four pad
        // icons.
        Play.Start("click Start", "wait 2", "<Gamepad>/buttonSouth", "wait 1");
        Assert.Equal("Console", PlayersManager.LocalPlayerController.Keymap.currentControlScheme);
        Assert.Equal(4, PlayersManager.LocalPlayerController.InputController.ItemFeedSelector.Group.Size);
        Assert.Equal(new[] { "Pad_RT", "Pad_LT", "Pad_RB", "Pad_LB" }, Play.Icons());

        // Moving the mouse switches back to groups of two and the two PC icons.
        Play.Type("<Mouse>/position 960 540", "wait 1");
        Assert.Equal(2, PlayersManager.LocalPlayerController.InputController.ItemFeedSelector.Group.Size);
        Assert.Equal(new[] { "PC_Shot1", "PC_Shot2" }, Play.Icons());
    }
}
