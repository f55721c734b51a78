/*
 * Relays game events: its public methods raise static events, which any component can subscribe to
 * in OnEnable without holding the instance, and buttons built in SceneBuilder call these methods.
 * It also opens and closes the menu's colour area.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventManager : MonoBehaviour
{
    public static EventManager instance;

    // The colour area of the main menu.
    public GameObject selectableArea;

    public delegate void GameEvent();
    public delegate void ChangeColorEventHandler(int val);

    public static event GameEvent OnStartGame;
    public static event GameEvent OnGameOver;
    public static event GameEvent OnSpawnAIEvent;
    public static event GameEvent OnOpenWeaponArea;
    public static event GameEvent OnBuyCommanderBadge;
    public static event GameEvent OnBackToMenu;
    public static event GameEvent OnOpenCommanderPage;
    public static event GameEvent OnFire;
    public static event ChangeColorEventHandler OnChangeColorEvent;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void StartGame()
    {
        // The null check makes each raise do nothing when no handler is subscribed.
        OnStartGame?.Invoke();
    }

    public void GameOver()
    {
        OnGameOver?.Invoke();
    }

    public void SpawnAI()
    {
        OnSpawnAIEvent?.Invoke();
    }

    public void ChangeColor(int val)
    {
        OnChangeColorEvent?.Invoke(val);
    }

    public void OpenWeaponArea()
    {
        OnOpenWeaponArea?.Invoke();
    }

    public void BuyCommanderBadge()
    {
        OnBuyCommanderBadge?.Invoke();
    }

    public void BackToMenu()
    {
        OnBackToMenu?.Invoke();
    }

    public void OpenCommanderPage()
    {
        OnOpenCommanderPage?.Invoke();
    }

    public void Fire()
    {
        OnFire?.Invoke();
    }

    public void CloseSelectableArea()
    {
        // selectableArea is the ColorArea that SceneBuilder assigns.
        selectableArea.SetActive(false);
    }

    public void OpenSelectableArea()
    {
        selectableArea.SetActive(true);
    }

    // A locked gun leads to the commander page, where the pass is bought.
    public void LockedGun(Button button, int id)
    {
        // Goes through OpenCommanderPage, so its listeners run as for the commander button.
        OpenCommanderPage();
    }
}
