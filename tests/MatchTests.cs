using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    [Fact]
    public void Job10_PlaySetsHudFromGunAndPutsPlayerInPlay()
    {
        var bots = Characters.Cast<Transform>().ToList();
        Run("click CurrentWeapon", "click WeaponItem(Clone)#1", "slide ArmorSlider 1", "click Play");
        Assert.Equal(ScreenType.Game, Current);
        Assert.Equal(bots, Characters.Cast<Transform>());
        Assert.Equal("12", Hud.bulletCount.text);
        Assert.Equal("12", Hud.currentBulletCount.text);
        Assert.Same(Menu.guns[0].gunSprite, Hud.gunSprite.sprite);
        Assert.True(Hud.LeaderBoardObj.activeSelf);
        Assert.False(Hud.DeathMatchPanel.activeSelf);
        var p = Playerr.instance;
        Assert.False(p.isDead);
        Assert.False(GameManager.instance.gameOver);
        Assert.Equal(130, p.health.health);
        Assert.Equal("Battle.io", p.nameText.text);
    }

    [Fact]
    public void Job11_BotsGetGunsWanderAndFight()
    {
        var start = Characters.Cast<Transform>().Skip(1).Select(t => t.position).ToList();
        Run("wait 3");
        var bots = Characters.Cast<Transform>().Skip(1).Select(t => t.GetComponent<AI>()).ToList();
        Assert.All(bots, b => Assert.NotNull(b.GetGun()));
        Assert.Contains(bots, b => b.scores.isCommander);
        Assert.Contains(bots, b => !b.scores.isCommander);
        Assert.True(bots.Zip(start, (b, s) => b.transform.position != s).Count(m => m) >= 6);
        Assert.True(bots.Count(b => b.bullet < b.GetGun().bulletCount) + Object.FindObjectsOfType<Bullet>().Length > 0);
    }

    [Fact]
    public void Job12_PlayerMovesFiresReloadsAndSurvives()
    {
        var p = Playerr.instance;
        Run("click Play", "drag Joystick 300 200", "wait 1", "release Joystick");
        Assert.True(p.transform.position.x > 1);
        Assert.True(Object.FindObjectsOfType<Camera>()[0].transform.position.x > 0.3f);
        Run("hold FireButton", "wait 0.1");
        Assert.Equal("11", Hud.currentBulletCount.text);
        Assert.Contains("[sound] PistolShot", Log);
        Run("wait 4.4", "release FireButton", "wait 0.5");
        Assert.Equal("0", Hud.currentBulletCount.text);
        Assert.InRange(Hud.fireSlider1.value, 0.1f, 0.9f);
        Run("wait 2");
        Assert.Equal("12", Hud.currentBulletCount.text);
        Assert.Equal("7s", Hud.SurvivalText.text);
    }
}
