/*
 * Pins down game rules at their edges: colour arrows clamped to the list, weapon-area and
 * single-gun server limits, where the one locked gun may fall, when Play rebuilds the bots, bot
 * replacement and last-one-standing across the two modes, the ring sampler for random positions,
 * and whether the player can be found or hurt outside a match. The pass is bought first, through
 * PayNextPurchase, in the test whose server choice needs it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void ColourArrowsStopAtBothEnds()
    {
        Run("click ColorLeft");
        Assert.Equal(0, Menu.ColorId);
        // Item #5 is index 4, the last colour, so the right arrow then has nowhere to go.
        Run("click ColorButton", "click ColorItem(Clone)#5", "click ColorRight");
        Assert.Equal(4, Menu.ColorId);
        Run("click ColorLeft");
        Assert.Equal(3, Menu.ColorId);
    }

    [Fact]
    public void WeaponAreaOpensOnlyInStandartAndOneGunServerForcesItsGun()
    {
        // Paying first lets the later single-gun server choice be accepted.
        UnityPurchasing.PayNextPurchase();
        Run("click CommanderButton", "click Buy", "click Back", "click CurrentWeapon", "wait 0.7");
        Assert.True(Menu.weaponAreaIsOpen);
        // On that server the weapon area stays shut at -750,90, and the gun is forced to 2.
        Run("click ServerOnlyShotgun", "wait 0.7", "click CurrentWeapon", "wait 0.7");
        Assert.False(Menu.weaponAreaIsOpen);
        Assert.Equal(new Vector2(-750, 90), Menu.weaponArea.anchoredPosition);
        Assert.Equal(2, Menu.Gun.id);
        Assert.Equal(new[] { false, false, true, false }, ServerManager.instance.flags.Select(f => f.activeSelf));
        Run("click Play", "wait 1.8");
        Assert.Equal("6", Hud.bulletCount.text);
        // Every bot on the shotgun server also carries gun 2 and is a commander.
        Assert.All(Characters.Cast<Transform>().Skip(1).Select(t => t.GetComponent<AI>()), b => Assert.True(b.GetGun().id == 2 && b.scores.isCommander));
    }

    [Fact]
    public void GunLockIsNeverTheFirstNorTheEquippedGun()
    {
        for (int n = 0; n < 12; n++)
        {
            // Cycles the saved gun through 1 to 4 three times, for example n = 5 gives gun 2.
            int gun = 1 + n % 4;
            PlayerPrefs.SetInt("gunKey", gun);
            Relaunch();
            var locked = Enumerable.Range(0, 5).Where(i => Menu.weaponObj[i].LockedGun.gameObject.activeSelf).ToList();
            Assert.Single(locked);
            // Exactly one gun is locked, and it is neither gun 0 nor the saved one.
            Assert.DoesNotContain(locked[0], new[] { 0, gun });
        }
    }

    [Fact]
    public void StartGameRebuildsBotsOnlyOnChangeOrInDeathMatch()
    {
        var aim = AIManager.instance;
        var old = Characters.Cast<Transform>().ToList();
        Run("click ModeDeathMatch", "click Play");
        Assert.True(aim.loadingScreen.activeSelf);
        Assert.Equal(ScreenType.Main, Current);
        // Until the bots are rebuilt, only the player has a nickname entry.
        Assert.Equal(new[] { Playerr.instance.scores }, Hud.nicknameScores.Keys);
        // Polls in 0.034 s steps for up to about 3.06 s until the match starts.
        for (int i = 0; i < 90 && Current != ScreenType.Game; i++) Run("wait 0.034");
        Assert.False(aim.loadingScreen.activeSelf);
        Assert.DoesNotContain(Characters.Cast<Transform>().Skip(1), old.Contains);
        Run("wait 0.5");
        Assert.Equal(aim.aiCount, aim.TargetParent.childCount);
        // In DeathMatch every Play rebuilds, and so does Play right after switching back to
        // Normal.
        Run("click Play");
        Assert.True(aim.loadingScreen.activeSelf);
        Run("wait 1.8", "click ModeNormal", "click Play");
        Assert.True(aim.loadingScreen.activeSelf);
    }

    [Fact]
    public void DeadBotIsReplacedOnlyInNormalAndLastOneStandingWins()
    {
        Run("click Play");
        var victim = Bot(5);
        Hit(victim, Bot(1).scores, 1000);
        Assert.True(victim == null);
        // In Normal the dead bot is replaced, so 13 characters remain and the newcomer at the end
        // has 0 kills.
        Assert.Equal(13, Characters.childCount);
        Assert.Equal(0, Bot(12).scores.kill);
        Run("click ModeDeathMatch", "click Play", "wait 1.8");
        int n = Characters.childCount;
        // The survivor count leaves out the player, n - 1.
        Assert.Equal((n - 1).ToString(), Hud.survivorText.text);
        Hit(Bot(2), Bot(1).scores, 1000);
        Assert.Equal(n - 1, Characters.childCount);
        // Kills the last bot until only the player is left, capped at 20 rounds.
        for (int i = 0; i < 20 && Characters.childCount > 1; i++) Hit(Bot(Characters.childCount - 1), Playerr.instance.scores, 1000);
        Assert.True(Hud.victoryText.activeSelf);
        Assert.Equal(ScreenType.Game, Current);
        Run("wait 1.3", "click Share", "wait 0.1");
        Assert.Equal(ScreenType.GameOver, Current);
        Assert.Equal("screenshot 1280x720", NativeShare.instance.gameOverScreenShare.sprite.name);
        Assert.Contains("[android] share intent:", Log);
    }

    [Fact]
    public void RandomPositionInRingStaysInsideArena()
    {
        var gm = GameManager.instance;
        // Includes centres near the arena's edge, so part of each ring lies outside it.
        foreach (var c in new[] { Vector3.zero, new Vector3(9, 9, 0), new Vector3(-9.5f, 2, 0) })
        {
            for (int i = 0; i < 50; i++)
            {
                var p = gm.getRandomPosWithInterval(3.5f, 4f, c);
                Assert.True(gm.isInsideGameArea(p));
                // Each sample must fall within 3.5 to 4 of the centre, allowing 0.01 of slack.
                Assert.InRange(gm.getDistance(p, c), 3.49f, 4.01f);
            }
        }
        // Even a 30 to 40 ring around the origin must give a point inside the arena.
        Assert.True(gm.isInsideGameArea(gm.getRandomPosWithInterval(30, 40, Vector3.zero)));
    }

    [Fact]
    public void PlayerIsOutOfPlayInMenuAndAfterDeath()
    {
        var p = Playerr.instance;
        var bot = Bot(1);
        // Puts the bot on the player and asks for the nearest enemy within 0.1.
        Func<Transform> nearest = () => { bot.transform.position = p.transform.position; return GameManager.instance.GetNearestEnemy(0.1f, bot.transform); };
        Assert.Null(nearest());
        // In the menu the player is neither targeted nor hurt, so health stays 100.
        Hit(p, bot.scores, 50);
        Assert.Equal(100, p.health.health);
        Run("click Play");
        Assert.Same(p.transform, nearest());
        Hit(p, bot.scores, 1000);
        Assert.Equal(ScreenType.GameOver, Current);
        Assert.Null(nearest());
        float hp = p.health.health;
        // After death, further hits leave health unchanged.
        Hit(p, bot.scores, 50);
        Assert.Equal(hp, p.health.health);
    }
}
