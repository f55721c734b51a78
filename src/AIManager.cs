/*
 * Spawns and clears AI opponents, each paired with its own target object under a separate parent,
 * and decides deathmatch wins from how many children remain under the AI parent. Start spawns a
 * full batch at once. StartGameEvent either starts the game right away or shows a loading screen,
 * clears old AIs and targets, respawns them over several frames, then starts the game. The spawn
 * event adds one AI. Game over in DeathMatch sets the player's rank, and resetController pauses
 * deathmatch checks while a reset runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored; later ones leave it unchanged.
    /// </summary>
    public static AIManager instance;

    public GameObject aiPrefab;
    public GameObject target;
    public int aiCount = 12;
    public int playerRank;
    /// <summary>
    /// Cleared once a deathmatch end is detected, so the win runs at most once per game;
    /// StartGameEvent sets it back to true.
    /// </summary>
    private bool dmCtrl = true;

    public Transform AiParent;
    public Transform TargetParent;

    public Servers generatedTypeAi;
    public GameMode gameMode;

    public GameObject loadingScreen;

    public bool resetController;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        Generate();
    }

    public void StartGameEvent()
    {
        resetController = false;
        // Rebuilds when the server or the mode differs from the last game, or whenever the mode is
        // DeathMatch; otherwise the existing AIs are reused.
        if (generatedTypeAi != ServerManager.instance.server || ServerManager.instance.gameMode == GameMode.DeathMatch || ServerManager.instance.gameMode != gameMode)
        {
            StartCoroutine(loadingNumerator());
        }
        else
        {
            EventManager.instance.StartGame();
        }

        // Saved after the comparison, so the next call compares against this game's settings.
        generatedTypeAi = ServerManager.instance.server;
        gameMode = ServerManager.instance.gameMode;
        dmCtrl = true;
    }

    IEnumerator generateNumerator()
    {
        for (int i = 0; i < aiCount; i++)
        {
            var clone = Instantiate(aiPrefab);
            clone.transform.SetParent(AiParent);

            var targetClone = Instantiate(target);
            targetClone.transform.SetParent(TargetParent);

            clone.GetComponent<Pathfinding.AIDestinationSetter>().target = targetClone.transform;
            clone.GetComponent<AI>().SetRandomKill(1, 9);
            // A 0.07 s pause per AI spreads the work; with aiCount 12 the batch takes about 0.84
            // s.
            yield return new WaitForSeconds(0.07f);
        }
        InGame.instance.UpdateLeaderBoard();
    }

    IEnumerator ResetAiNumerator()
    {
        InGame.instance.ResetDictionary();
        resetController = true;
        yield return new WaitForSeconds(0.1f);

        foreach (Transform child in AiParent)
        {
            // Children tagged Player are kept, so the player survives a reset and still counts in
            // AiParent.childCount.
            if (child.CompareTag("Player"))
                continue;
            child.gameObject.SetActive(false);
            // Destroy takes effect at the end of the frame, so SetActive(false) hides the child at
            // once.
            Destroy(child.gameObject);
        }

        yield return new WaitForSeconds(0.2f);

        foreach (Transform child in TargetParent)
            Destroy(child.gameObject);

        yield return new WaitForSeconds(0.2f);
        resetController = false;
    }

    IEnumerator loadingNumerator()
    {
        loadingScreen.SetActive(true);
        // Not awaited. The reset's own waits total 0.5 s, the same as the wait below before new
        // AIs spawn.
        StartCoroutine(ResetAiNumerator());

        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(generateNumerator());

        loadingScreen.SetActive(false);

        EventManager.instance.StartGame();
    }

    public void Generate()
    {
        for (int i = 0; i < aiCount; i++)
        {
            var clone = Instantiate(aiPrefab);
            clone.transform.SetParent(AiParent);

            var targetClone = Instantiate(target);
            targetClone.transform.SetParent(TargetParent);

            clone.GetComponent<Pathfinding.AIDestinationSetter>().target = targetClone.transform;
            clone.GetComponent<AI>().SetRandomKill(1, 9);
        }
        InGame.instance.UpdateLeaderBoard();
    }

    public void SpawnAI()
    {
        var clone = Instantiate(aiPrefab);
        clone.transform.SetParent(AiParent);

        var targetClone = Instantiate(target);
        targetClone.transform.SetParent(TargetParent);

        clone.GetComponent<Pathfinding.AIDestinationSetter>().target = targetClone.transform;
        // Single spawns use SetRandomKill(0, 1), while batches use (1, 9).
        clone.GetComponent<AI>().SetRandomKill(0, 1);

        InGame.instance.UpdateLeaderBoard();
    }

    public void ResetAI()
    {
        InGame.instance.ResetDictionary();

        foreach (Transform child in AiParent)
        {
            if (child.CompareTag("Player"))
                continue;
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        foreach (Transform child in TargetParent)
            Destroy(child.gameObject);
    }

    public int RankCalc()
    {
        // Rank is the child count, including a Player-tagged child; the player plus 3 AIs gives
        // rank 4.
        playerRank = AiParent.childCount;
        return playerRank;
    }

    public void DeathMatchControl()
    {
        if (resetController)
            return;

        // A count of 2 is checked at once. Otherwise a count of 1 is checked again after 0.02 s,
        // once a Destroy would have taken effect. A win needs the first child to be the player.
        if (AiParent.childCount == 2 && dmCtrl && ServerManager.instance.gameMode == GameMode.DeathMatch)
        {
            dmCtrl = false;
            if (AiParent.GetChild(0).CompareTag("Player"))
            {
                StartCoroutine(deathMatchWin());
            }
        }
        else 
            StartCoroutine(DeathMatchControlNum());
    }

    IEnumerator DeathMatchControlNum()
    {
        yield return new WaitForSeconds(0.02f);
        if (AiParent.childCount == 1 && dmCtrl && ServerManager.instance.gameMode == GameMode.DeathMatch)
        {
            dmCtrl = false;
            if (AiParent.GetChild(0).CompareTag("Player"))
            {
                StartCoroutine(deathMatchWin());
            }
        }
    }

    IEnumerator deathMatchWin()
    {
        InGame.instance.OnVictory(1f);
        // Victory is shown 1.25 s before GameOver fires.
        yield return new WaitForSeconds(1.25f);
        EventManager.instance.GameOver();
    }

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled manager ignores spawn
        // and game-over events.
        EventManager.OnSpawnAIEvent += EventManager_OnSpawnAIEvent;
        EventManager.OnGameOver += EventManager_OnGameOver;
    }

    private void EventManager_OnGameOver()
    {
        if (ServerManager.instance.gameMode == GameMode.DeathMatch)
        {
            RankCalc();
        }
    }

    private void OnDisable()
    {
        EventManager.OnSpawnAIEvent -= EventManager_OnSpawnAIEvent;
        EventManager.OnGameOver -= EventManager_OnGameOver;
    }

    private void EventManager_OnSpawnAIEvent()
    {
        SpawnAI();
    }
}
