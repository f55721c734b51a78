/*
 * Runs the player character. Awake takes it out of play. The StartGame event resets its stats and
 * gun through Person.SetParameters and puts it back in play; after that, Update moves and turns it
 * with the joystick, and Fire events start fireRoutine, which spends the shared bullet count until
 * reloading refills it. The GameOver event takes it out of play again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player: in play only from StartGame until its death or the end of the match.
/// </summary>
public class Playerr : Person
{
    public static Playerr instance;
    public Joystick joystick;
    public FireButton fireButton;
    public Transform rotatable;
    public GameObject bulletPrefab;
    public float reloadTime = 2;
    float survival;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Until the first StartGame, isDead makes Update and Fire events do nothing.
        OutOfPlay();
    }

    private void OnEnable()
    {
        EventManager.OnStartGame += EventManager_OnStartGame;
        EventManager.OnGameOver += EventManager_OnGameOver;
        EventManager.OnFire += EventManager_OnFire;
    }

    private void OnDisable()
    {
        EventManager.OnStartGame -= EventManager_OnStartGame;
        EventManager.OnGameOver -= EventManager_OnGameOver;
        EventManager.OnFire -= EventManager_OnFire;
    }

    void EventManager_OnStartGame()
    {
        transform.position = Vector3.zero;
        // Set before SetParameters, because that call copies maxHealth into health; armour 30
        // gives 130 hit points.
        maxHealth = 100 + MainMenu.instance.armor;
        isEliteCommander = EliteCommanderPass.instance.IsEliteCommander;
        scores.userName = MainMenu.instance.PlayerName;
        scores.kill = 0;
        // Id is the saved badge, GetPlayerBadge's.
        SetParameters(MainMenu.instance.Gun, CommanderPageScreen.instance.Id, MainMenu.instance.Color);
        InitNameAndBadge(scores.userName, false);
        InGame.instance.UpdateKillScore(0);
        survival = 0;
        canFire = true;
        fireRateTimeOK = true;
        GetComponent<BoxCollider2D>().enabled = true;
        isDead = false;
        InGame.instance.increaseCurrentBulletTextInGame(bullet);
    }

    // Every end of a match, its death or a DeathMatch win, is captured for the GameOver screen.
    void EventManager_OnGameOver()
    {
        OutOfPlay();
        NativeShare.instance.CaptureScreenShot();
    }

    // Out of play (in the menu, after its death or a win): no bot targets it, nothing hurts it.
    void OutOfPlay()
    {
        isDead = true;
        GetComponent<BoxCollider2D>().enabled = false;
    }

    void EventManager_OnFire()
    {
        if (!isDead)
        {
            StartCoroutine(fireRoutine());
        }
    }

    private void Update()
    {
        if (isDead || GameManager.instance.gameOver)
            return;
        Vector3 move = new Vector3(joystick.Horizontal(), joystick.Vertical(), 0);
        // Speed comes from SetParameters: gun weight 10 and armour 30 give 100 / (20 + 10 + 10) =
        // 2.5 units a second for a joystick vector of length 1.
        transform.position = GameManager.instance.ClampToArea(transform.position + move * (moveSpeed * Time.deltaTime));
        // Turns only while moving, so the last aim stays when the stick is released; a stick
        // straight up gives 90 degrees.
        if (move.magnitude > 0)
        {
            rotatable.rotation = Quaternion.Euler(Vector3.forward * (Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg));
        }
        survival += Time.deltaTime;
        InGame.instance.UpdateSurvival((int)survival);
    }

    /// <summary>
    /// One shot, then one every fireRate while the fire button is held.
    /// </summary>
    public override IEnumerator fireRoutine()
    {
        // fireRateTimeOK stays false through the wait, so a Fire event during it starts a routine
        // that exits at once.
        while (canFire && fireRateTimeOK)
        {
            fireRateTimeOK = false;
            bullet -= 1;
            SoundManager.instance.PlaySound(AudioClipType.Fire);
            // The shotgun (id 2) fires five pellets, at 0, ±7 and ±14 degrees.
            int spread = GetGun().id == 2 ? 14 : 0;
            for (int a = -spread; a <= spread; a += 7)
            {
                // Each pellet deals damage / 3.3: 33 gives 10 a pellet, or 50 if all five hit.
                SpawnBullet(rotatable.eulerAngles.z + a, spread > 0 ? damage / 3.3f : damage);
            }
            InGame.instance.increaseCurrentBulletTextInGame(bullet);
            if (bullet <= 0)
            {
                canFire = false;
                StartCoroutine(reloading());
            }

            // fireRate is 10 divided by the gun's fireRate, so a gun fireRate of 20 gives half a
            // second.
            yield return new WaitForSeconds(fireRate);
            fireRateTimeOK = true;
            // An empty magazine also ends the loop through canFire, so holding the button through
            // a reload does not resume fire; it takes a new Fire event.
            if (!fireButton.holdFire || isDead)
                break;
        }
    }

    void SpawnBullet(float angle, float bulletDamage)
    {
        Transform clone = Instantiate(bulletPrefab.transform);
        clone.GetComponent<Bullet>().damage = bulletDamage;
        // Person skips bullets whose gonderen is its own scores, and it credits the kill to this
        // one.
        clone.GetComponent<Bullet>().gonderen = scores;
        // The clone has no parent yet, so localPosition is its world position here, and SetParent
        // keeps that position.
        clone.localPosition = gunFirePosition.position;
        clone.rotation = Quaternion.Euler(Vector3.forward * angle);
        clone.SetParent(bulletParent);
        endValue = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
        FireBullet(clone, endValue);
    }

    public override IEnumerator reloading()
    {
        InGame.instance.Reloading(reloadTime);
        yield return new WaitForSeconds(reloadTime);
        bullet = GetGun().bulletCount;
        canFire = true;
        InGame.instance.increaseCurrentBulletTextInGame(bullet);
    }

    public override void TakeKill()
    {
        // Called from the victim's Person.OnTriggerEnter2D when this player's bullet kills it.
        scores.kill++;
        InGame.instance.UpdateKillScore(scores.kill);
        InGame.instance.sortScores(InGame.instance.nicknameScores);
    }
}
