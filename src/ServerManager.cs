/*
 * Singleton that holds the menu's chosen server type and game mode, which Awake sets to Standart
 * and Normal. Each selector stores its choice and shows the matching flag object. The
 * single-weapon servers need the elite commander pass. With it, they close an open weapon area and
 * preselect that weapon through MainMenu; without it, they only pulse the commander button.
 */
using UnityEngine;
using DG.Tweening;

public class ServerManager : MonoBehaviour
{
    public static ServerManager instance;
    public Servers server;
    public GameMode gameMode;
    public GameObject[] flags;
    public GameObject[] gameModeFlags;
    public Transform commanderButton;
    public Vector3 initialScale;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        server = Servers.Standart;
        gameMode = GameMode.Normal;
    }

    private void Start()
    {
        // Captured once, so every pulse returns to the same size, even when it is pressed again
        // mid-animation.
        initialScale = commanderButton.localScale;
    }
    public void SelectGameModeNormal()
    {
        gameMode = GameMode.Normal;
        gameModeFlags[0].SetActive(true);
        gameModeFlags[1].SetActive(false);
    }
    public void SelectGameModeDeathMatch()
    {
        gameMode = GameMode.DeathMatch;
        gameModeFlags[0].SetActive(false);
        gameModeFlags[1].SetActive(true);
    }

    public void Standart()
    {
        server = Servers.Standart;
        ResetFlag();
        flags[0].SetActive(true);
    }

    public void OnlyPistol()
    {
        if (EliteCommanderPass.instance.IsEliteCommander)
        {
            CloseWeaponArea();
            server = Servers.OnlyPistol;
            // Weapon index 0 is passed to MainMenu; the shotgun and sniper servers pass 2 and 4.
            MainMenu.instance.WeaponObj_OnItemSelected(0);
            ResetFlag();
            flags[1].SetActive(true);
        }
        else
        {
            ButtonAnimation();
        }
    }
    public void OnlyShotgun()
    {
        if (EliteCommanderPass.instance.IsEliteCommander)
        {
            CloseWeaponArea();
            server = Servers.OnlyShotgun;
            MainMenu.instance.WeaponObj_OnItemSelected(2);
            ResetFlag();
            flags[2].SetActive(true);
        }
        else
        {
            ButtonAnimation();
        }
    }

    public void OnlySniper()
    {
        if (EliteCommanderPass.instance.IsEliteCommander)
        {
            CloseWeaponArea();
            server = Servers.OnlySniper;
            MainMenu.instance.WeaponObj_OnItemSelected(4);
            ResetFlag();
            flags[3].SetActive(true);
        }
        else
        {
            ButtonAnimation();
        }
    }

    void ButtonAnimation()
    {
        // Grows by 0.05 on each axis over 0.2 s, then shrinks back to initialScale over another
        // 0.2 s.
        commanderButton.DOScale((initialScale + (Vector3.one * .05f)), .2f).OnComplete(() =>
        {
            commanderButton.DOScale(initialScale, .2f);
        });
    }
    void CloseWeaponArea()
    {
        if (MainMenu.instance.weaponAreaIsOpen)
        {
            MainMenu.instance.EventManager_OnOpenWeaponArea();
        }
    }
    void ResetFlag()
    {
        // Hides every server flag before one is shown, so the four entries flags[0] to flags[3]
        // stay exclusive.
        for (int i = 0; i < flags.Length; i++)
        {
            flags[i].SetActive(false);
        }
    }
}
