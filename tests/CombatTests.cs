/*
 * Plays the game frame by frame through Play to check combat: sword swings against the enemy, the
 * enemy chasing, dashing and hitting the player, and the level reloading after the player dies.
 * Each test seeds Random, starts a fresh game with Play.Start, listens to the
 * Damageable.ReceivedDamage event to record hits, and reads the HUD through its named objects. The
 * tests share one static game through PlayersManager and EngineHost, which is why Play runs them
 * one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EVBERO.Runtime.AI;
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Stats;
using EVBERO.Runtime.UI;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests
{
    private static PlayerController Player => PlayersManager.LocalPlayerController;
    private static EnemyPonyAI Enemy => Object.FindObjectOfType<EnemyPonyAI>();

    [Fact]
    public void SwordAttack1HurtsAnEnemyOncePerSwingAttack2OnEachEntryAndStopsSteering()
    {
        Random.InitState(1);
        // Holding W for 25 frames walks along +z onto a sword pickup, so the inventory holds the
        // single active item that Single() expects.
        Play.Start("click Start", "wait 3", "<Keyboard>/w 1", "wait 25", "<Keyboard>/w 0");
        ActiveItem sword = Player.ItemsInventory.ActiveItems.Single();
        Transform enemy = Enemy.transform;
        var damage = new List<float>();
        enemy.GetComponent<Damageable>().ReceivedDamage += damage.Add;
        Play.WaitUntil(() => Vector3.Distance(enemy.position, Player.transform.position) < 5f);
        Vector3 aim = (enemy.position - Player.transform.position).normalized;
        Play.Type($"<Gamepad>/rightStick {aim.x} {aim.z}");
        // The stick aims at the enemy, then frames run until the orbiting sword is within 0.9
        // units of it.
        Play.WaitUntil(() => Vector3.Distance(enemy.position, sword.transform.position) < 0.9f);

        // Both zones of the enemy are inside the swing: the enemy is hurt once, by its first zone.
        Play.Type("<Gamepad>/rightTrigger", "wait 10");
        Assert.Equal(new[] { 10f }, damage);
        Assert.True(Play.Find<ActiveItemSlotUI>("Slot0").GetComponentInChildrenNamed<Image>("Cooldown").fillAmount > 0f);
        Play.Type("<Gamepad>/leftTrigger", "wait 1");
        Assert.Equal("Attack1/Play", sword.GetComponentInChildrenNamed<Animator>("Model").trigger);
        // The damage text lists each hit on its own line and then the remaining HP: 60 - 10 = 50.
        Assert.Equal("-10\r\n50", enemy.GetComponentInChildrenNamed<TMP_Text>("DamageText").text);

        // Fifteen frames later, Attack2 adds a 5-point and a 10-point hit within 10 frames,
        // because it hurts on each zone entry.
        Play.Type("wait 15", "<Gamepad>/leftTrigger", "wait 10");
        Assert.Equal(new[] { 10f, 5f, 10f }, damage);
        // The sword's orbit movement is off during Attack2 and is back 20 frames later.
        Assert.False(sword.Movement.enabled);
        Play.Type("wait 20");
        Assert.True(sword.Movement.enabled);
        // 60 - 10 - 5 - 10 = 35.
        Assert.Equal("-10\r\n-5\r\n-10\r\n35", enemy.GetComponentInChildrenNamed<TMP_Text>("DamageText").text);

        // This sleeps in real time, not in frames: after more than a second of wall-clock time the
        // expected text keeps only the HP line.
        Thread.Sleep(1100);
        Play.Type("wait 2");
        Assert.Equal("35", enemy.GetComponentInChildrenNamed<TMP_Text>("DamageText").text);
    }

    [Fact]
    public void EnemyChasesDashesHitsOncePerDelayAndIsDestroyedAtZeroHp()
    {
        // Seed 2 with a DashChance of 1 means every dash chance is taken.
        Random.InitState(2);
        Play.Start("click Start", "wait 3");
        EnemyPonyAI enemy = Enemy;
        enemy.DashChance = 1f;
        var hits = new List<float>();
        Player.Damageable.ReceivedDamage += _ => hits.Add(Time.time);
        float distance = Vector3.Distance(enemy.transform.position, Player.transform.position);
        var dashStarts = new List<float>();
        bool wasDashing = false;
        // Over 600 frames, each moment the agent's speed switches to DashSpeed is recorded as the
        // start of a dash.
        for (int frame = 0; frame < 600; frame++)
        {
            Play.Type("wait 1");
            bool dashing = enemy.GetComponent<NavMeshAgent>().speed == enemy.DashSpeed;
            if (dashing && !wasDashing)
                dashStarts.Add(Time.time);
            wasDashing = dashing;
        }

        // The next dash waits out the dash itself and then the whole gap.
        Assert.True(dashStarts.Count > 1);
        Assert.All(dashStarts.Zip(dashStarts.Skip(1), (a, b) => b - a),
            gap => Assert.True(gap >= enemy.DashDuration + enemy.DurationBetweenDashes - 0.001f));
        // The chase closes at least 10 units of the starting distance.
        Assert.True(Vector3.Distance(enemy.transform.position, Player.transform.position) < distance - 10f);
        Assert.True(hits.Count > 1);
        Assert.All(hits.Zip(hits.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= enemy.DamageDelay));
        // Each hit costs the player 10 of its 100 HP, so three hits show 70/100.
        Assert.Equal($"{100 - 10 * hits.Count}/100", Play.Find<TMP_Text>("HPText").text);

        // The enemy has 60 HP, so 60 damage brings it to zero; one frame later the destroyed
        // object compares equal to null.
        enemy.Damageable.DealDamage(0, 60);
        Play.Type("wait 1");
        Assert.True(enemy == null);
    }

    [Fact]
    public void PlayerDeathReloadsTheLevelAndHud()
    {
        Random.InitState(3);
        Play.Start("click Start", "wait 3", "<Keyboard>/w 1", "wait 25", "<Keyboard>/w 0");
        PlayerController first = Player;
        int groupChangesOfTheFirst = 0;
        first.InputController.ItemFeedSelector.GroupChanged += _ => groupChangesOfTheFirst++;
        // The player walks on toward the enemy without fighting, and frames run until that player
        // object has been destroyed.
        Play.WaitUntil(() => first == null);
        Play.Type("wait 2", "<Keyboard>/e");

        // The destroyed player's inputs and the destroyed HUD are gone.
        Assert.Equal(0, groupChangesOfTheFirst);
        Assert.All(UIBehaviour.Behaviours, ui => Assert.True(ui != null));

        // The reloaded player and HUD start over: full HP, an empty first slot, all five sword
        // pickups back, and the enemy at 60 HP.
        Assert.NotNull(Player.InputController);
        Assert.Equal(100f, Player.Damageable.ActualHp);
        Assert.Equal("100/100", Play.Find<TMP_Text>("HPText").text);
        Assert.Null(Play.Find<Image>("Slot0").sprite);
        Assert.Equal(5, EngineHost.Objects.Count(g => g.name.StartsWith("SwordPickup")));
        Assert.Equal(60f, Enemy.Damageable.ActualHp);
    }
}
