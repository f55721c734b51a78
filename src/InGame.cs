/*
 * Drives the in-match HUD. On the start-game event it loads the gun chosen in MainMenu into the
 * ammo and reload display, picks the leaderboard or deathmatch panel by game mode, and ranks the
 * Scores components under AIParent. nicknameScores is the store shared by UpdateLeaderBoard,
 * sortScores and ResetDictionary, keyed by each Scores component with its Id as value. Other code
 * calls the public methods to refresh the kill, survival and bullet texts, play the reload bar and
 * victory animation, and spawn floating kill notices. Handlers are attached in OnEnable and
 * removed in OnDisable, so events only reach an enabled instance.
 */
#region Namespaces

using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

#endregion

#region Namespaces

using UnityEngine;
using UnityEngine.UI;

#endregion

public class InGame : MonoBehaviour
{
    #region Values

    /// <summary>
    /// Set by the first Awake only; a later instance leaves it pointing at the first one.
    /// </summary>
    public static InGame instance;

    public GameObject LeaderBoardObj;
    public GameObject DeathMatchPanel;
    public Text survivorText;
    public LeaderBoardItem[] leaderBoardsItems;
    /// <summary>
    /// Maps each tracked Scores component to its Id. UpdateLeaderBoard adds each component once,
    /// and sortScores ranks the entries.
    /// </summary>
    public Dictionary<Scores, int> nicknameScores;
    public Scores[] players;
    public Transform AIParent;

    /// <summary>
    /// Anchored start position for every kill notice clone before it rises.
    /// </summary>
    private Vector3 startedPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Awake resets this to (0,180,0), so any value set in the Inspector is overwritten. OnVictory
    /// starts the victory text here.
    /// </summary>
    public Vector3 WinTextPos;

    public Slider fireSlider1, fireSlider2;
    public Image gunSprite;
    public Text bulletCount;
    public Text currentBulletCount;
    Guns gun;

    public GameObject victoryText;
    public RectTransform victoryObj;

    public Text KillText;
    public Text SurvivalText;

    public RectTransform notifyPrefab;

    /// <summary>
    /// Name pool for GetRandomName; entries are returned exactly as stored, trailing spaces
    /// included.
    /// </summary>
    private string[] botNames = new string[] {
        "Hairpin_95","CloverDra","_Teeder_","QuEenBeE","L@dysmith","Dr!ft","42ndStreet","Snapdragons",
        "MotherNight","Heartbreaker","ACoffee? ","RacyLady ","Lightweight","DUCHESS ","@bi$r ","Fukara ","Moxie ","Battle.io "
        ,"Battlee.io ","Battlee","Ramix","Kaman","Efe","ReaLMardin","anq@ragucu","GalataSaray","RaggedyAnn95","LittleGirl"
        ,"Eerie_88","Acid.Queen","Soiled Dove","Sherlock","_AlleyCat_","Macarooon","cCc!","TURKIYE ","Turan!","Trash"
        ,"Romance","Princess","LowVoltage","1EmeraldGod","All7Natural"
        ,"Spellb1nder","N1bbler ","Hoboken<> ","CrumbCake ","Dev!L ","Rook__ ","Es_sex","Ba.ckstreet","SpiTFire ","NoisyBoy "
        ,"HomerunDiva","Curio ","Trixie ","Rope ","EyeCandy ","Kitten ","Barbwire ","Spoiler ","Nola ","Impulse ","Dahlia "
        ,"Troubled ","Chick ","Runway ","Darling ","Manly ","Feline ","Devil ","Bleach ","Spooky ","Electric ","Nutmeg ","IndigoRed "
        ,"Dandelion ","Tweety ","FeralFilly","Bleachers ","Spunky ","Oblivion ","Innocent ","Ghost ","Darkside "
        ,"Hooker ","Twinkle ","Saturn ","Extreme ","MetalLady","FindItGirl","Bleeker","StarJammer","OpulentGamer","InstantStar","Delicious","Undergrad"
        ,"SassyMuffin","Microwave ","Firecracker","Blink ","StarKiller ","Palomino ","Digital ","Goddess ","VideoGame "
        ,"HunteR","Scratch","Mirage","Firefly","Bliss ","SteelHeart","PeanutButter","IronMan","Delirium ","Vixen "
        ,"Scuffs ","MissFixIt ","Flashpoint ","Boost ","Stickers ","Pepper ","JadeFox ","Demo "
        ,"VoodooQueen","Serendipity","MissLucky","Freesia","Burn","StickShift","PetiteBeauty","Jersey","Demolition","Whipsaw"
        ,"ShadyLady","MissMurder","Frenzy","CallBack","Nightmare","Kabuki","Despair","Whistler","Shamrock","MissMustard","Frosty","Campfire"
        ,"SugarHiccup","PinupDiva","Kamikaze","DevineMelon","White Swan ","Shivers ","MoonCricket","FuzzyLogic","CanaryApple"
        ,"SunRunner","Pitfall","Kimono","DewdropDoll","WicanTrouble","ShowOff","Moonflower","GentlAvenger","Chameleon","Sweetness"
        ,"Pixie","Ladybird","Dez ","Wildcat","SilverCup","Moon Orchid","GoldenCougar","Chapstick","SwedishPixie","Pockets "
        ,"LadyFantaxy","Domino","WildHair","Skylark","MorbidAngel","GothicSlac","Charms","TallSally","Proper","aCanli"
        ,"LadyInRed","Dorathe","Destroyer","Winner","Sleek","MostWanted","Granola","ClassyDancer","Tangerine","Purity","Pomegranate","DreamKiller"
        ,"CatchMe","Hello","Grax","Coaxvin","Joker","StarLord","RifleR","Hannah","Muck","Kicker","Flare","Woodlandy"
    };

    #endregion

    #region Unity Functions

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        WinTextPos = new Vector3(0, 180, 0);
        nicknameScores = new Dictionary<Scores, int>();
    }

    #endregion

    #region Class Functions

    /// <summary>
    /// Fills both reload bars, then tweens them to 0 over wait seconds, so the bars drain for the
    /// length of the reload; with wait 1.5 they are empty 1.5 s after the call.
    /// </summary>
    public void Reloading(float wait)
    {
        fireSlider1.value =  fireSlider1.maxValue;
        fireSlider2.value = fireSlider2.maxValue;
        fireSlider1.DOValue(0, wait);
        fireSlider2.DOValue(0, wait);
    }

    /// <summary>
    /// Reads MainMenu.instance.Gun, so MainMenu must have chosen a gun before the start-game event
    /// fires. Both reload bars start empty and the victory text starts hidden.
    /// </summary>
    void InitGame()
    {
        gun = MainMenu.instance.Gun;
        gunSprite.sprite = gun.gunSprite;
        bulletCount.text = gun.bulletCount.ToString();
        currentBulletCount.text = gun.bulletCount.ToString();
        fireSlider1.value = 0;
        fireSlider2.value = 0;
        victoryText.SetActive(false);
        // Sound slot 3 is pointed at the current gun's fire sound at every game start.
        SoundManager.instance.soundClips[3].source = gun.fireSound;

        // Scoreboard Disable or Enable
        if (ServerManager.instance.gameMode == GameMode.Normal)
        {
            LeaderBoardObj.SetActive(true);
            DeathMatchPanel.SetActive(false);
        }
        else
        {
            LeaderBoardObj.SetActive(false);
            DeathMatchPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Snapping to WinTextPos first makes repeated calls start from the same spot. The text then
    /// rises 30 units over t seconds, from y 180 to 210 with the default position.
    /// </summary>
    public void OnVictory(float t)
    {
        victoryObj.anchoredPosition = WinTextPos;
        victoryText.SetActive(true);
        victoryObj.DOAnchorPos(victoryObj.anchoredPosition + new Vector2(0, 30), t);
    }
    
    
    
    /// <summary>
    /// Collects the keys first and removes them afterwards, because removing entries while
    /// enumerating the dictionary would throw. Every entry whose value is 0 or more is dropped.
    /// </summary>
    public void ResetDictionary()
    {
        var keys = nicknameScores.Where(pair => pair.Value >= 0).Select(pair => pair.Key).ToList();
        foreach (var item in keys)
        {
            nicknameScores.Remove(item);
        }
    }

    public void sortScores(Dictionary<Scores, int> dictionary)                                                          
    {
        int i = 0;
        // Only the local parameter is reassigned, to a new dictionary ordered by kill count with
        // the highest first; the caller's dictionary keeps its own order.
        dictionary = dictionary.OrderByDescending(pair => pair.Key.kill).ToDictionary(pair => pair.Key, pair => pair.Value);

        // Fills leaderboard rows from index 0 with at most the top five entries; rows beyond the
        // entry count keep their previous content.
        foreach (var item in dictionary.Take(5))
        {
            SetLeaderItemsWithScores(leaderBoardsItems[i], item.Key);
            i++;
        }

        if (ServerManager.instance.gameMode == GameMode.DeathMatch)
        {
            // In deathmatch the survivor text shows AIManager's RankCalc result minus one.
            survivorText.text = (AIManager.instance.RankCalc() - 1).ToString();
        }
    }

    public void SetLeaderItemsWithScores(LeaderBoardItem l, Scores s)
    {
        l.Initialization(s.userName, s.kill, s.isCommander, s.badgeSprite);
    }

    public void increaseCurrentBulletTextInGame(int bullet)
    {
        currentBulletCount.text = bullet.ToString();
    }

    public void UpdateKillScore(int score)
    {
        KillText.text = score.ToString();
    }

    public void UpdateSurvival(int score)
    {
        SurvivalText.text = score.ToString() + "s";
    }

    /// <summary>
    /// Does nothing outside the Game screen, so kills reported while in menus spawn no clone.
    /// </summary>
    public void NotifyMessage(string killer,string victim,bool killerIsPlayer = false)
    {
        if (UIScreenController.instance.CurrentScreenType != ScreenType.Game)
        {
            return;
        }
        RectTransform clone = Instantiate(notifyPrefab);
        // SetParent keeps the world transform by default, so scale and anchored position are reset
        // after parenting.
        clone.SetParent(this.transform);
        clone.localScale = Vector3.one;
        clone.anchoredPosition = startedPos;
        clone.gameObject.SetActive(true);

        Text notifyText = clone.GetComponent<Text>();
        CanvasGroup notifyCanvas = clone.GetComponent<CanvasGroup>();
        // Kills by the player get red text at font size 22; other kills keep the prefab's look.
        if (killerIsPlayer)
        {
            notifyText.color = Color.red;
            notifyText.fontSize = 22;
        }
        notifyText.text = killer + " Killed " + victim + "!";

        // The text rises 60 units over 1.6 s while the CanvasGroup fades to 0 over 1.8 s. The
        // clone is destroyed when the fade ends, so the move always finishes first.
        clone.DOAnchorPos(clone.anchoredPosition + new Vector2(0, 60), 1.6f);
        DOTween.To(x => notifyCanvas.alpha = x, notifyCanvas.alpha, 0, 1.8f).OnComplete(()=> { Destroy(clone.gameObject); });
    }

   

    /// <summary>
    /// InitGame runs before UpdateLeaderBoard, so the panel that matches the game mode is active
    /// before its rows are filled.
    /// </summary>
    void EventManager_OnStartGame()
    {
        InitGame();
        UpdateLeaderBoard();
    }
    public void UpdateLeaderBoard()
    {
        // Each child of AIParent must carry a Scores component. A component already present is
        // skipped by ContainsKey, so repeated calls add no duplicates.
        foreach (Transform item in AIParent)
        {
            if (!nicknameScores.ContainsKey(item.GetComponent<Scores>()))
            {
                nicknameScores.Add(item.GetComponent<Scores>(), item.GetComponent<Scores>().Id);
            }
        }
        // Ranks the whole dictionary on every call, including entries added in earlier calls.
        sortScores(nicknameScores);
    }
    
    public void Print()
    {
        foreach (var item in nicknameScores)
        {
            // Logs each entry as Id, name and kills, then a separator line.
            Debug.Log(item.Value + " " + item.Key.userName + " " + item.Key.kill);
        }
        Debug.Log(" ---------------------------- ");
    }


    #endregion

    #region Event Functions

    private void OnEnable()
    {
        EventManager.OnStartGame += EventManager_OnStartGame;
        EventManager.OnGameOver += EventManager_OnGameOver;
    }

    private void EventManager_OnGameOver()
    {
        // Kills the tweens whose target is this object's transform when the game ends.
        transform.DOKill();
    }

    private void OnDisable()
    {
        EventManager.OnStartGame -= EventManager_OnStartGame;
        EventManager.OnGameOver -= EventManager_OnGameOver;
    }

    #endregion

    /// <summary>
    /// Picks uniformly; the int overload of Random.Range excludes the upper bound, so
    /// botNames.Length is never returned.
    /// </summary>
    public string GetRandomName() {
        return botNames[Random.Range(0, botNames.Length)];
    }
}
