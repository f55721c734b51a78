/*
 * Drives whole matches through the host's text commands (click, slide, drag, hold, release, key,
 * wait) and checks the resulting scene: the HUD after Play, bots arming, moving and firing, the
 * player's move-fire-reload cycle, bullet damage and the kill feed, death leading to game over,
 * the screenshot and share flow, and menu button animation. Each test starts from the fresh scene,
 * data folder and fixed random seed that GameTest's constructor prepares. Hit lays a bullet on a
 * target and steps one frame, so the damage has already been applied when the assertions run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    [Fact]
    public void PlaySetsHudFromGunAndPutsPlayerInPlay()
    {
        var bots = Characters.Cast<Transform>().ToList();
        // Picks gun 4 unless it is the locked one, then gun 3; item names are 1-based, so gun 3 is
        // clicked as "WeaponItem(Clone)#4".
        int g = Menu.weaponObj[4].LockedGun.gameObject.activeSelf ? 3 : 4;
        Run("click CurrentWeapon", "click WeaponItem(Clone)#" + (g + 1), "slide ArmorSlider 1", "click Play");
        Assert.Equal(ScreenType.Game, Current);
        // In Normal mode with nothing changed, Play is expected to keep the same bot transforms
        // rather than rebuild them.
        Assert.Equal(bots, Characters.Cast<Transform>());
        var gun = Menu.guns[g];
        Assert.Equal(gun.bulletCount.ToString(), Hud.bulletCount.text);
        Assert.Equal(gun.bulletCount.ToString(), Hud.currentBulletCount.text);
        Assert.Same(gun.gunSprite, Hud.gunSprite.sprite);
        Assert.Same(gun, Playerr.instance.GetGun());
        Assert.True(Hud.LeaderBoardObj.activeSelf);
        Assert.False(Hud.DeathMatchPanel.activeSelf);
        var p = Playerr.instance;
        Assert.False(p.isDead);
        Assert.False(GameManager.instance.gameOver);
        // Armour level 1 adds 30 (see MenuTests), so 100 + 30 = 130.
        Assert.Equal(130, p.health.health);
        Assert.Equal("Battle.io", p.nameText.text);
    }

    [Fact]
    public void BotsGetGunsWanderAndFire()
    {
        // Start positions are recorded before Play so the test can count which bots have moved.
        var start = Characters.Cast<Transform>().Select(t => t.position).ToList();
        Run("click Play");
        int volley = 0;
        for (int i = 0; i < 30; i++)
        {
            Run("wait 0.1");
            // Counts live bullets per shooter among bots holding gun 2 and keeps the largest count
            // seen across frames; appending the running value keeps the maximum and also stops Max
            // from throwing on a frame with no such bullets.
            volley = Object.FindObjectsOfType<Bullet>().Where(b => b.gonderen != null && b.gonderen.GetComponent<Person>().GetGun().id == 2)
                .GroupBy(b => b.gonderen).Select(g => g.Count()).Append(volley).Max();
        }
        // Skip(1) leaves out child 0, the player's character.
        var bots = Characters.Cast<Transform>().Skip(1).Select(t => t.GetComponent<AI>()).ToList();
        Assert.All(bots, b => Assert.NotNull(b.GetGun()));
        Assert.Contains(bots, b => b.scores.isCommander);
        Assert.Contains(bots, b => !b.scores.isCommander);
        // After 30 waits of 0.1 s (3 s), at least 6 bots should be off their start positions.
        Assert.True(bots.Count(b => !start.Contains(b.transform.position)) >= 6);
        // One trigger pull of gun 2 is expected to put exactly 5 bullets in flight.
        Assert.Equal(5, volley);
        // At least one bot below 100 shows that bot fire actually lands.
        Assert.Contains(bots, b => b.health.health < 100);
        Assert.Matches(@"\[sound\] \w+Shot", Log);
    }

    [Fact]
    public void PlayerMovesFiresReloadsAndSurvives()
    {
        var p = Playerr.instance;
        Run("click Play", "drag Joystick 300 200", "wait 1", "release Joystick");
        Assert.True(p.transform.position.x > 1);
        Assert.True(Object.FindObjectsOfType<Camera>()[0].transform.position.x > 0.3f);
        Run("hold FireButton", "wait 0.1");
        // Holding fire for 0.1 s lets one shot off, so the 12-round count drops to 11.
        Assert.Equal("11", Hud.currentBulletCount.text);
        Assert.Contains("[sound] PistolShot", Log);
        // After 5 s of holding fire in total the magazine is empty and the reload has started, so
        // 0.5 s later its slider sits partway.
        Run("wait 4.9", "release FireButton", "wait 0.5");
        Assert.Equal("0", Hud.currentBulletCount.text);
        Assert.InRange(Hud.fireSlider1.value, 0.1f, 0.9f);
        Run("wait 2");
        // Two more seconds complete the reload back to 12.
        Assert.Equal("12", Hud.currentBulletCount.text);
        // Time in play is 1 + 0.1 + 4.9 + 0.5 + 2 = 8.5 s, and the text shows whole seconds, "8s".
        Assert.Equal("8s", Hud.SurvivalText.text);
    }

    [Fact]
    public void BulletsHurtKillAndFeedTheKill()
    {
        Run("click Play");
        var p = Playerr.instance;
        var victim = Bot(3);
        // 30 damage on a 100-health bot leaves 70, and the bullet's collider is expected to be off
        // once it has hit.
        var b = Hit(victim, p.scores, 30);
        Assert.Equal(70, victim.health.health);
        Assert.False(b.GetComponent<BoxCollider2D>().enabled);
        // The name is read now because the kill below destroys the bot.
        string name = victim.scores.userName;
        Hit(victim, p.scores, 100);
        // The destroyed bot compares equal to null.
        Assert.True(victim == null);
        Assert.Equal("1", Hud.KillText.text);
        var feed = Feed();
        Assert.Equal("Battle.io Killed " + name + "!", feed.text);
        Assert.Equal(Color.red, feed.color);
        var top = Characters.Cast<Transform>().Select(t => t.GetComponent<Scores>()).OrderByDescending(s => s.kill).First();
        // Chooses a victim that is not top itself (Bot(1), or Bot(2) when top is Bot(1)), so top's
        // extra kill keeps it first on the leaderboard.
        Hit(Bot(1) == top.GetComponent<AI>() ? Bot(2) : Bot(1), top, 1000);
        Assert.Equal(top.userName, Hud.leaderBoardsItems[0].nameText.text);
        Assert.Equal(top.kill.ToString(), Hud.leaderBoardsItems[0].killText.text);
        Assert.NotEqual(Color.red, Feed().color);
        // A bullet laid on a wall also has its collider switched off.
        Assert.False(Hit(Engine.Objects.First(o => o.tag == "Wall").transform, top, 10).GetComponent<BoxCollider2D>().enabled);
    }

    static UnityEngine.UI.Text Feed()
    {
        // The last matching clone is taken as the newest feed line.
        return Engine.Objects.Last(o => o.name == "KillFeedItem(Clone)").GetComponent<UnityEngine.UI.Text>();
    }

    [Fact]
    public void PlayersDeathEndsMatchWithRankInDeathMatch()
    {
        // DeathMatch shows a loading screen first; 1.8 s lets the match reach the Game screen.
        Run("click ModeDeathMatch", "click Play", "wait 1.8");
        Assert.Equal(ScreenType.Game, Current);
        Hit(Playerr.instance, Bot(1).scores, 1000);
        Assert.Equal(ScreenType.GameOver, Current);
        Assert.True(GameManager.instance.gameOver);
        // The player's rank equals the number of characters still present, so with 13 at the start
        // it falls between 2 and 13.
        Assert.Equal(Characters.childCount, AIManager.instance.playerRank);
        Assert.InRange(AIManager.instance.playerRank, 2, 13);
    }

    [Fact]
    public void DeathIsCapturedAndShownOnGameOver()
    {
        Run("click Play");
        Hit(Playerr.instance, Bot(1).scores, 1000);
        // One more frame lets the death screenshot be written.
        Run("wait 0.1");
        Assert.True(File.Exists(NativeShare.screenShotPath));
        // The screenshot must live under the test's own data folder, which Dispose deletes.
        Assert.StartsWith(dir, NativeShare.screenShotPath);
        Assert.Equal("screenshot 1280x720", NativeShare.instance.gameOverScreenShare.sprite.name);
    }

    [Fact]
    public void ShareTweetAndBackToMenu()
    {
        Run("click Play");
        Hit(Playerr.instance, Bot(1).scores, 1000);
        Run("wait 0.1", "click Share", "wait 0.1", "click Tweet");
        string file = Path.Combine(dir, "GameOverScreenShot", "DiedScreenShot.png");
        // The share intent carries the fixed text and the PNG saved under GameOverScreenShot in
        // the data folder.
        Assert.Contains("[android] share intent: text=\"This game is amazing! #battleio\" file=file://" + file, Log);
        Assert.True(File.Exists(file));
        Assert.Contains("[open url] http://twitter.com/intent/tweet?text=This+game+is+amazing", Log);
        Assert.Equal(1280, Object.FindObjectsOfType<SocialPlatformManager>()[0].tex.width);
        Run("click Menu");
        Assert.Equal(ScreenType.Main, Current);
        // A second Play from the menu must bring the player back to life.
        Run("click Play");
        Assert.Equal(ScreenType.Game, Current);
        Assert.False(Playerr.instance.isDead);
    }

    [Fact]
    public void ScreensButtonsSoundsFpsAndJoystick()
    {
        // After 0.4 s the idle animation has scaled Play above 1.02.
        Run("wait 0.4");
        var buttons = Object.FindObjectsOfType<UIButton>();
        Assert.True(buttons.First(b => b.name == "Play").transform.localScale.x > 1.02f);
        var link = buttons.First(b => b.name == "PirateWar").transform;
        Run("hold PirateWar", "wait 0.15");
        // Holding a button for 0.15 s presses it to 1.05 scale; releasing brings it back to 1.
        Assert.Equal(1.05f, link.localScale.x, 3);
        Run("release PirateWar", "wait 0.15", "click ColorButton", "click ColorItem(Clone)#2");
        Assert.Equal(1f, link.localScale.x, 3);
        Assert.Contains("[sound] Click", Log);
        Assert.Contains("[sound] SelectItem", Log);
        Run("click Play", "drag Joystick 230 200");
        var screens = Object.FindObjectsOfType<UIScreen>();
        // Of the four screens, one is hiding, one is showing and two have no animation state yet,
        // in FindObjectsOfType order.
        Assert.Equal(new[] { "Hide", "Show", null, null }, screens.Select(s => s.anim.CurrentState));
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", GUI.LastLabel);
        var joy = Playerr.instance.joystick;
        // A drag to 230,200 is expected to leave the joystick input at zero, unlike the 300,200
        // drag that moves the player.
        Assert.Equal(Vector3.zero, joy.inputVector);
        // The keyboard axis feeds the same joystick, so Horizontal reads -1 and the player walks
        // left.
        Run("key Horizontal -1", "wait 0.5");
        Assert.Equal(-1, joy.Horizontal());
        Assert.True(Playerr.instance.transform.position.x < -0.5f);
    }
}
