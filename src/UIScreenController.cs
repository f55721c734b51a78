/*
 * Keeps the current and previous screen types and broadcasts each change through a static event
 * that UIScreen instances listen to. While this component is enabled, game-flow events from
 * EventManager are turned into screen changes, and Start opens the main screen.
 */
using UnityEngine;

public class UIScreenController : MonoBehaviour
{
    public static UIScreenController instance;

    ScreenType previousScreenType;

    ScreenType currentScreenType;

    public ScreenType PreviousScreenType { get => previousScreenType; set => previousScreenType = value; }
    public ScreenType CurrentScreenType { get => currentScreenType; set => currentScreenType = value; }

    private void Awake()
    {
        // A later instance does not replace the first one, but it still subscribes to EventManager
        // in OnEnable.
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        ChangeScreen(ScreenType.Main);   
    }

    public delegate void ChangeScreenEvent(ScreenType screen, ScreenType prev);

    public static event ChangeScreenEvent OnScreenChange;

    public void ChangeScreen(ScreenType current)
    {
        // The old current value must be saved before it is overwritten so listeners receive the
        // real previous screen; on the first call, from Start, it is the enum's default value.
        PreviousScreenType = CurrentScreenType;
        CurrentScreenType = current;
        OnScreenChange?.Invoke(current, PreviousScreenType);
    }

    private void OnEnable()
    {
        EventManager.OnStartGame += EventManager_OnStartGame;
        EventManager.OnBackToMenu += EventManager_OnBackToMenu;
        EventManager.OnGameOver += EventManager_OnGameOver;
        EventManager.OnOpenCommanderPage += EventManager_OnOpenCommanderPage;

    }

    void EventManager_OnOpenCommanderPage()
    {
        Debug.Log("Commander Page ");
        ChangeScreen(ScreenType.CommanderPage);
    }

    void EventManager_OnGameOver()
    {
        ChangeScreen(ScreenType.GameOver);
    }

    void EventManager_OnBackToMenu()
    {
        ChangeScreen(ScreenType.Main);
    }

    void EventManager_OnStartGame()
    {
        ChangeScreen(ScreenType.Game);
    }

    private void OnDisable()
    {
        EventManager.OnStartGame -= EventManager_OnStartGame;
        EventManager.OnBackToMenu -= EventManager_OnBackToMenu;
        EventManager.OnGameOver -= EventManager_OnGameOver;
        EventManager.OnOpenCommanderPage -= EventManager_OnOpenCommanderPage;
    }
}
