/*
 * Checks the main menu as a player uses it: saved PlayerPrefs restored at launch, name entry, the
 * colour, weapon and armour pickers, game-mode and server choices, the commander page with its
 * badges, and buying the pass. Preferences are written before Relaunch so that the rebuilt scene
 * reads them, and Relaunch also shows that a choice survives a restart. A Buy made without
 * UnityPurchasing.PayNextPurchase is expected to fail, which lets one test walk through both the
 * refused path and the paid path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LaunchOpensMenuWithSavedChoicesAndBots()
    {
        PlayerPrefs.SetString("PlayerName", "Ace");
        PlayerPrefs.SetInt("colorKey", 2);
        PlayerPrefs.SetInt("gunKey", 3);
        PlayerPrefs.SetInt("armorKey", 1);
        // The scene is rebuilt here so launch reads the four keys just set.
        Relaunch();
        Assert.Equal(ScreenType.Main, Current);
        Assert.Equal("Ace", Menu.inputField.text);
        Assert.Equal(Menu.colors[2].color, Menu.colorButtonImage.color);
        Assert.Equal(3, Menu.Gun.id);
        Assert.Equal(1, Menu.armorSlider.value);
        // Launch already holds the player plus 12 bots, and the leaderboard is filled before any
        // match starts.
        Assert.Equal(13, Characters.childCount);
        var best = Characters.Cast<Transform>().Select(t => t.GetComponent<Scores>()).OrderByDescending(s => s.kill).First();
        Assert.Equal(best.kill.ToString(), Hud.leaderBoardsItems[0].killText.text);
    }

    [Fact]
    public void NameIsSavedAndKeptToNextLaunch()
    {
        // Typing commits the name to PlayerPrefs straight away, with no other step.
        Run("type NameField Ace Pilot");
        Assert.Equal("Ace Pilot", PlayerPrefs.GetString("PlayerName"));
        Relaunch();
        Assert.Equal("Ace Pilot", Menu.inputField.text);
    }

    [Fact]
    public void ColourItemSelectsMarksAndClosesArea()
    {
        Run("click ColorButton");
        Assert.True(EventManager.instance.selectableArea.activeSelf);
        // Item #3 is index 2, so only the third selected flag turns on.
        Run("click ColorItem(Clone)#3");
        Assert.False(EventManager.instance.selectableArea.activeSelf);
        Assert.Equal(new[] { false, false, true, false, false }, Menu.colorObjs.Select(c => c.selectedFlag.gameObject.activeSelf));
        // The armour previews take the chosen colour as well.
        Assert.Equal(Menu.colors[2].color, Object.FindObjectsOfType<ArmorObj>()[3].ColorIm.color);
        // The right arrow moves 2 to 3 and saves it as colorKey.
        Run("click ColorRight");
        Assert.Equal(Menu.colors[3].color, Menu.colorButtonImage.color);
        Assert.Equal(3, PlayerPrefs.GetInt("colorKey"));
    }

    [Fact]
    public void WeaponItemSelectsGunAndLockLeadsToCommanderPage()
    {
        // 0.7 s lets the weapon area finish sliding; it rests at -530,90 when open and at -750,90
        // once closed.
        Run("click CurrentWeapon", "wait 0.7");
        Assert.Equal(new Vector2(-530, 90), Menu.weaponArea.anchoredPosition);
        int locked = System.Array.FindIndex(Menu.weaponObj, w => w.LockedGun.gameObject.activeSelf);
        int pick = locked == 4 ? 3 : 4;
        Run("click WeaponItem(Clone)#" + (pick + 1), "wait 0.7");
        var gun = Menu.guns[pick];
        Assert.Equal(pick, PlayerPrefs.GetInt("gunKey"));
        // The five stat sliders show weight, accuracy, damage, range and fire rate, in that order.
        Assert.Equal(new float[] { gun.weight, gun.accuracy, gun.damage, gun.range, gun.fireRate }, Menu.sliders.Select(s => s.value));
        Assert.Same(gun.gunSprite, Menu.currentWeaponImage.sprite);
        Assert.Same(gun.gunSpriteInGame, Menu.inGameImage.sprite);
        Assert.Equal(new Vector2(-750, 90), Menu.weaponArea.anchoredPosition);
        // Clicking the locked gun opens the commander page and leaves the chosen gun unchanged.
        Run("click WeaponItem(Clone)#" + (locked + 1));
        Assert.Equal(ScreenType.CommanderPage, Current);
        Assert.Equal(pick, Menu.Gun.id);
    }

    [Fact]
    public void ArmourSliderAndItemsSetArmour()
    {
        Run("slide ArmorSlider 2");
        Assert.Equal(2, PlayerPrefs.GetInt("armorKey"));
        // Each armour level adds 30, so level 2 gives 60 and level 1 gives 30.
        Assert.Equal(60, Menu.armor);
        // Armour level 2 adds 20 to the gun's weight on the first slider.
        Assert.Equal(Menu.Gun.weight + 20, Menu.sliders[0].value);
        // The colour picker grows from 110 at level 1 to 120 at level 2.
        Assert.Equal(new Vector2(120, 120), Menu.colorSelectParent.sizeDelta);
        Run("click Armor1");
        Assert.Equal(1, PlayerPrefs.GetInt("armorKey"));
        Assert.Equal(30, Menu.armor);
        Assert.Equal(new Vector2(110, 110), Menu.colorSelectParent.sizeDelta);
        Assert.Equal(new[] { false, true, false, false }, Object.FindObjectsOfType<ArmorObj>().Select(a => a.selectedFlag.gameObject.activeSelf));
    }

    [Fact]
    public void ModesSwitchAndOneGunServerIsRefusedWithoutPass()
    {
        var sm = ServerManager.instance;
        Run("click ModeDeathMatch");
        Assert.Equal(GameMode.DeathMatch, sm.gameMode);
        Assert.Equal(new[] { false, true }, sm.gameModeFlags.Select(f => f.activeSelf));
        // Without the pass the sniper-only server is refused: the server stays Standart, the
        // commander button pulses after 0.15 s, and the gun stays 0.
        Run("click ModeNormal", "click ServerOnlySniper", "wait 0.15");
        Assert.Equal(GameMode.Normal, sm.gameMode);
        Assert.Equal(new[] { true, false }, sm.gameModeFlags.Select(f => f.activeSelf));
        Assert.Equal(Servers.Standart, sm.server);
        Assert.Equal(new[] { true, false, false, false }, sm.flags.Select(f => f.activeSelf));
        Assert.True(sm.commanderButton.localScale.x > 1.02f);
        Assert.Equal(0, Menu.Gun.id);
    }

    [Fact]
    public void CommanderPageBadgesAndBack()
    {
        Run("click CommanderButton");
        Assert.Equal(ScreenType.CommanderPage, Current);
        // The last badge clicked sets id; after Back the page's Id reads 0.
        Run("click Badge2", "click Badge1");
        var page = CommanderPageScreen.instance;
        Assert.Equal(1, page.id);
        Assert.Equal(new[] { false, true, false, false }, page.badgeObjs.Select(b => b.selectedFlag.gameObject.activeSelf));
        Run("click Back");
        Assert.Equal(ScreenType.Main, Current);
        Assert.Equal(0, page.Id);
    }

    [Fact]
    public void UnpaidBuyUnlocksNothingPaidBuyKeepsPass()
    {
        // An unpaid Buy logs the game's failure message and leaves the pass off, the commander
        // button visible and one gun locked.
        Run("click CommanderButton", "click Badge3", "click Buy");
        Assert.Contains("Urun satin alinamadi!", Log);
        Assert.False(EliteCommanderPass.instance.IsEliteCommander);
        Assert.True(Menu.commanderButton.activeSelf);
        Assert.Contains(Menu.weaponObj, w => w.LockedGun.gameObject.activeSelf);
        UnityPurchasing.PayNextPurchase();
        Run("click Buy");
        Assert.True(EliteCommanderPass.instance.IsEliteCommander);
        // The paid Buy keeps badge 3, hides both commander buttons, shows that badge on the menu
        // and unlocks every gun.
        Assert.Equal(3, CommanderPageScreen.instance.Id);
        Assert.False(Menu.commanderButton.activeSelf);
        Assert.False(Object.FindObjectsOfType<Purchasing>()[0].commanderBuyButton.activeSelf);
        Assert.True(Menu.BadgeImage.gameObject.activeSelf);
        Assert.Same(CommanderPageScreen.instance.badges[3], Menu.BadgeImage.sprite);
        Assert.DoesNotContain(Menu.weaponObj, w => w.LockedGun.gameObject.activeSelf);
    }

    [Fact]
    public void PirateWarOpensStore()
    {
        Run("click PirateWar");
        // The store page opens through the host's URL log.
        Assert.Contains("[open url] https://play.google.com/store/apps/details?id=com.lansavel.piratewar", Log);
    }
}
