/*
 * Plays the game through Play to check the items: sword pickups filling slots, aiming that moves
 * items around the player and is cut short by walls, the item buttons and group selection, shotgun
 * firing and reloading, the spike trap, the wings and the upgrade building. Each test walks the
 * player with held keys for a counted number of frames to reach a pickup or an object in the
 * level. It then asserts on the ItemsHolder, on the item components, or on HUD objects looked up
 * by name. PickFourSwords is the shared start for the tests that need a full set of swords.
 */
using System;
using System.Linq;
using EVBERO.Runtime;
using EVBERO.Runtime.AI;
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Items.Active.Sword;
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Stats;
using EVBERO.Runtime.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ItemTests
{
    private static PlayerController Player => PlayersManager.LocalPlayerController;
    private static ItemsHolder Holder => Player.ItemsInventory;

    /// <summary>Walks along +z through the five sword pickups: four fit in the nine slots, the fifth is refused.</summary>
    private static void PickFourSwords() => Play.Start("click Start", "wait 3", "<Keyboard>/w 1", "wait 115", "<Keyboard>/w 0", "wait 1");

    [Fact]
    public void SwordPickupsAddTwoSlotsEachWithOrbitOffsetsUntilTheNinthSlotWouldPass()
    {
        // Each sword takes two slots, so four swords fill eight slots; a fifth would need ten of
        // the nine.
        PickFourSwords();

        Assert.Equal(8, Holder.ItemsSlots.Count);
        // The second slot of a sword points back to the first slot as its Owner.
        Assert.Same(Holder.ItemsSlots[2], Holder.ItemsSlots[3].Owner);
        // Only the fifth pickup is left in the level.
        Assert.Equal(new[] { "SwordPickup4" }, EngineHost.Objects.Where(g => g.name.StartsWith("SwordPickup")).Select(g => g.name));
        // Two sets (one item, two items) and four items: the two-item set, then two defaults.
        Assert.Equal(new[] { -45f, 45f, 180f, 180f }, Holder.ActiveItems.Select(item => item.Movement.Offset.Angle));
        Assert.Equal("SwordIcon", Play.Find<Image>("Slot3").sprite.name);
        // The first slot of the pair keeps white, while the owned slot is tinted away from it.
        Assert.Equal(Color.white, Play.Find<Image>("Slot2").color);
        Assert.NotEqual(Color.white, Play.Find<Image>("Slot3").color);
        // Swords have no usage count, so that text is hidden.
        Assert.False(Play.Find<ActiveItemSlotUI>("Slot3").GetComponentInChildrenNamed<TMP_Text>("Usages").gameObject.activeSelf);
    }

    [Fact]
    public void AimMovesTheItemAroundThePlayerAndTheWallShortensTheDistance()
    {
        // Walking left for 25 frames picks up the shotgun; with the mouse aim, the shotgun settles
        // 2 units toward +x.
        Play.Start("click Start", "wait 3", "<Keyboard>/a 1", "wait 25", "<Keyboard>/a 0", "<Mouse>/position 1060 540", "wait 40");
        Transform shotgun = Holder.ActiveItems.Single().transform;
        Assert.True(Vector3.Distance(Player.transform.position + new Vector3(2, 0, 0), shotgun.position) < 0.05f);

        // Half of the stick's deflection toward -z places it 1.5 units away instead of 2.
        Play.Type("<Gamepad>/rightStick 0 -0.5", "wait 40");
        Assert.True(Vector3.Distance(Player.transform.position + new Vector3(0, 0, -1.5f), shotgun.position) < 0.05f);

        // Sixteen more frames to the left bring the player near the wall at x = -5.5; the player
        // stands at negative x, so toWall is its distance to that plane.
        Play.Type("<Keyboard>/a 1", "wait 16", "<Keyboard>/a 0", "<Mouse>/position 860 540", "wait 40");
        FloatingItemsBorder border = Holder.FloatingItemsBorder;
        float toWall = Player.transform.position.x + 5.5f;
        Assert.Equal(toWall, border.GetMaxDistanceOverDirection(-Vector3.right), 3);
        // Between the rays at 270 and 315 degrees, a quarter of the way: the hit points blend.
        Assert.Equal(new Vector3(toWall, 0, toWall / 4).magnitude, border.GetMaxDistanceOverDirection(new Vector3(-1, 0, 0.2f)), 2);
        // No wall lies toward +x, so the distance has no limit.
        Assert.Equal(float.PositiveInfinity, border.GetMaxDistanceOverDirection(Vector3.right));
        // The shotgun stops at the wall instead of at its full distance.
        Assert.Equal(-5.5f, shotgun.position.x, 1);
    }

    [Fact]
    public void AimedAcrossThePlayerTheSwordTurnsAsideAtOnce()
    {
        // The stick aims along +z for 40 frames and is then flipped to -z.
        Play.Start("click Start", "wait 3", "<Keyboard>/w 1", "wait 25", "<Keyboard>/w 0", "<Gamepad>/rightStick 0 1", "wait 40");
        Transform sword = Holder.ActiveItems.Single().transform;

        Play.Type("<Gamepad>/rightStick 0 -1", "wait 2");
        // Two frames after the flip, the sword has moved off the line through the player, toward
        // +x, rather than passing through the player.
        Assert.True(sword.position.x - Player.transform.position.x > 0.1f);
        Play.Type("wait 40");
        // After that it settles 2 units away along -z.
        Assert.True(Vector3.Distance(Player.transform.position + new Vector3(0, 0, -2), sword.position) < 0.05f);
    }

    [Fact]
    public void ItemButtonsActOnTheSlotsOfTheGroupAndTheGroupsWrap()
    {
        PickFourSwords();
        Sword[] swords = Holder.ActiveItems.Cast<Sword>().ToArray();

        // Group 0 covers the first sword's two slots; the right button plays that sword's Attack2.
        Play.Type("<Mouse>/rightButton", "wait 1");
        Assert.Equal("Attack2/Play", swords[0].GetComponentInChildrenNamed<Animator>("Model").trigger);
        // E moves to the next group, whose left button plays the second sword's Attack1; the third
        // sword is not touched.
        Play.Type("<Keyboard>/e", "<Mouse>/leftButton", "wait 1");
        Assert.Equal("Attack1/Play", swords[1].GetComponentInChildrenNamed<Animator>("Model").trigger);
        Assert.False(swords[2].IsDelayed);

        ItemGroupFeedSelector selector = Player.InputController.ItemFeedSelector;
        // Eight slots: the last group of two starts at slot 6, and both ways wrap past it.
        Play.Type("<Keyboard>/e", "<Keyboard>/e");
        // E was already pressed once, so two more presses reach 3, and one more wraps to 0.
        Assert.Equal(3, selector.Group.Index);
        Play.Type("<Keyboard>/e");
        Assert.Equal(0, selector.Group.Index);
        // A gamepad button switches to groups of four; stepping back from 0 wraps to the last of
        // them, index 1, which starts at slot 4.
        Play.Type("<Gamepad>/dpad/left");
        Assert.Equal(new ItemGroup { Size = 4, Index = 1 }, selector.Group);
    }

    [Fact]
    public void ShotgunFiresPelletsThatHurtTheEnemyThenReloadsOnAnEmptyClip()
    {
        UnityEngine.Random.InitState(1);
        Play.Start("click Start", "wait 3", "<Keyboard>/a 1", "wait 25", "<Keyboard>/a 0");
        Transform enemy = Object.FindObjectOfType<EnemyPonyAI>().transform;
        // Frames run until the enemy is within 9 units, then the stick aims at it and the aim
        // settles for 30 frames.
        Play.WaitUntil(() => Vector3.Distance(enemy.position, Player.transform.position) <= 9f);
        Vector3 aim = (enemy.position - Player.transform.position).normalized;
        Play.Type($"<Gamepad>/rightStick {aim.x} {aim.z}", "wait 30");
        var damage = new System.Collections.Generic.List<float>();
        enemy.GetComponent<Damageable>().ReceivedDamage += damage.Add;

        Play.Type("<Gamepad>/rightTrigger", "wait 1");
        // The shot draws a line of 10 points.
        Assert.Equal(10, Holder.ActiveItems[0].GetComponent<LineRenderer>().points.Length);
        Assert.NotEmpty(damage);
        // Each pellet that hurts deals 4 or 8, and the enemy's 60 HP drop by their sum.
        Assert.All(damage, value => Assert.Contains(value, new[] { 4f, 8f }));
        Assert.Equal(60f - damage.Sum(), enemy.GetComponent<Damageable>().ActualHp);
        Assert.Equal("1", Play.Find<TMP_Text>("Usages").text);

        // A trigger one frame after the shot does not fire; 15 frames later it fires and empties
        // the clip.
        Play.Type("<Gamepad>/rightTrigger", "wait 1");
        Assert.Equal("1", Play.Find<TMP_Text>("Usages").text);
        Play.Type("wait 15", "<Gamepad>/rightTrigger", "wait 1");
        Assert.Equal("0", Play.Find<TMP_Text>("Usages").text);
        // Triggering on the empty clip reloads: the count reads 2 at once, the cooldown fill
        // starts near full, and it is about half 25 frames later.
        Play.Type("wait 20", "<Gamepad>/rightTrigger", "wait 1");
        Assert.Equal("2", Play.Find<TMP_Text>("Usages").text);
        Image cooldown = Play.Find<ActiveItemSlotUI>("Slot0").GetComponentInChildrenNamed<Image>("Cooldown");
        Assert.InRange(cooldown.fillAmount, 0.9f, 1f);
        Play.Type("wait 25");
        Assert.InRange(cooldown.fillAmount, 0.4f, 0.6f);
    }

    [Fact]
    public void SpikeTrapHurtsThePlayersZoneAndTheHudFollows()
    {
        // Walking right for 50 frames reaches the spike trap, which takes 10 HP: 90/100 and a fill
        // of 0.9.
        Play.Start("click Start", "wait 3", "<Keyboard>/d 1", "wait 50", "<Keyboard>/d 0", "wait 1");
        Assert.Equal("90/100", Play.Find<TMP_Text>("HPText").text);
        Assert.Equal(0.9f, Play.Find<Image>("HPFill").fillAmount, 3);
    }

    [Fact]
    public void DamageableRefusesAZoneThatIsNotItsOwn()
    {
        Play.Start("click Start", "wait 3");
        var enemy = Object.FindObjectOfType<EnemyPonyAI>().Damageable;
        // The player's collider belongs to another Damageable, so the enemy's DealDamage throws.
        Assert.Throws<ArgumentException>(() => enemy.DealDamage(Player.Damageable.Colliders[0].Collider, 10));
    }

    [Fact]
    public void WingsPickupGivesWingsOnceAndTheyToggleFlying()
    {
        // Pressing F before the player has wings does not start flying.
        Play.Start("click Start", "wait 3", "<Keyboard>/f", "wait 1");
        Assert.False(Player.Movement.Flying.IsFlyingMode);

        // Walking along -z for 45 frames reaches the wings pickup.
        Play.Type("<Keyboard>/s 1", "wait 45", "<Keyboard>/s 0", "wait 1");
        Assert.True(Player.UpgradesController.HasWings);
        Assert.True(Play.Find<Transform>("WingLeft").gameObject.activeSelf);
        // Exactly one wings pickup object is still in the level.
        Assert.Single(EngineHost.Objects, g => g.name.StartsWith("WingsPickup"));

        // With flying on, the height stays at 1 even after space, while D moves the player about
        // 1.2 along x in 11 frames.
        Play.Type("<Keyboard>/f", "<Keyboard>/space", "<Keyboard>/d 1", "wait 11");
        Assert.Equal("OpenWings", Play.Find<Animator>("Player").state);
        Assert.Equal(1f, Player.transform.position.y, 3);
        Assert.InRange(Player.transform.position.x, 1.19f, 1.21f);
        // Pressing F again ends flying, and the animator goes back to Idle.
        Play.Type("<Keyboard>/f", "wait 1");
        Assert.Equal("Idle", Play.Find<Animator>("Player").state);
    }

    [Fact]
    public void UpgradeBuildingStopsThePlayerAndOpensThePopupUntilClosed()
    {
        // Walking right for 110 frames enters the upgrade building.
        Play.Start("click Start", "wait 3", "<Keyboard>/d 1", "wait 110", "<Keyboard>/d 0", "wait 1");
        // Inside the building, the player's movement, its camera controller and the camera brain
        // are all disabled, and the buy button of the popup is shown.
        Assert.False(Player.Movement.enabled);
        Assert.False(Player.CameraControllerController.enabled);
        Assert.False(Play.Find<Cinemachine.CinemachineBrain>("MainCamera").enabled);
        Assert.True(Play.Find<Button>("BuyWing").gameObject.activeInHierarchy);

        Play.Type("click Close", "wait 1");
        // Clicking Close hides the button again.
        Assert.False(Play.Find<Button>("BuyWing").gameObject.activeInHierarchy);
    }

    [Fact]
    public void HeldSwordModelBobsAndTurns()
    {
        PickFourSwords();
        Transform model = Holder.ActiveItems[0].GetComponentInChildrenNamed<Transform>("Model");
        Vector3 position = model.localPosition;
        Quaternion rotation = model.localRotation;
        // After five frames, both the local position and the local rotation of the model have
        // changed.
        Play.Type("wait 5");
        Assert.NotEqual(position, model.localPosition);
        Assert.NotEqual(rotation, model.localRotation);
    }
}
