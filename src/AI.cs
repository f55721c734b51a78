/*
 * Drives a computer-controlled fighter from Panda behaviour-tree tasks: [Task] methods pick points
 * to move to, find the nearest enemy, turn the rotatable part and fire. Movement goes through
 * UpdateTargetPosition, which moves the destination transform and asks pathfinding agents to
 * re-plan, while the target field carries the last chosen aim or flee point from task to task.
 * Setup runs from OnEnable through InitAI, which picks gun, colour, badge and name by server type.
 * Start then caches the destination setter and the agent list, so path updates do nothing before
 * Start. Firing runs as a coroutine gated by ammo, fire-rate and fireInterval flags, and reloading
 * refills the magazine.
 */
using Pathfinding;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Panda;
using UnityEngine;
using Random = UnityEngine.Random;

public class AI : Person
{
    AIDestinationSetter aiDestination;
    AILerp aiLerp;
    /// <summary>
    /// Filled once in Start with every IAstarAI in the scene at that moment, not only this object's
    /// agent, and UpdateTargetPosition re-paths all of them.
    /// </summary>
    private IAstarAI[] ais;
    public Transform rotatable;
    public GameObject bulletPrefab;
    private float angle;
    /// <summary>
    /// Last aim or flee point, read by several tasks. Start seeds it with a random point in -10..10
    /// on x and y, so it has a value before any enemy is seen.
    /// </summary>
    private Vector3 target = Vector3.zero;
    /// <summary>
    /// Must be true for fireRoutine's loop to run. FireHold and FireOnce set it, and FireStop and
    /// reloading clear it.
    /// </summary>
    public bool fireInterval = false;

    private void Start()
    {
        aiDestination = GetComponent<AIDestinationSetter>();
        ais = FindObjectsOfType<MonoBehaviour>().OfType<IAstarAI>().ToArray();
        aiLerp = GetComponent<AILerp>();
        target = new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), 0);
    }

    [Task]
    public void PickRandomDestination()
    {
        Vector3 randomTargetPos = new Vector3(Random.Range(-9.8f, 9.8f), Random.Range(-9.8f, 9.8f), 0);
        // Only in DeathMatch with exactly two children under the AI parent is the point placed
        // relative to the nearest enemy within 20. Otherwise the random point inside ±9.8 is used.
        if (ServerManager.instance.gameMode == GameMode.DeathMatch && AIManager.instance.AiParent.childCount == 2)
        {
            Transform nearest = getNearestTarget(20, false);
            // For a gun range of 80 this gives 5, so 4.5 and 5 are passed as the interval around
            // target. With no enemy found, the previous target is used.
            float hedefMesafe = GetGun().range / 16;
            float randomDestDist = hedefMesafe - 0.5f;
            if (nearest != null)
            {
                target = nearest.position;
            }

            randomTargetPos = GameManager.instance.getRandomPosWithInterval(randomDestDist, hedefMesafe, target);
        }

        UpdateTargetPosition(randomTargetPos);
        Task.current.Succeed();
    }

    [Task]
    public void MoveToDestination()
    {
        if (Task.isInspected) Task.current.debugInfo = $"t={Time.deltaTime:0.00}";

        // The task stays running, and the tree keeps ticking it, until AILerp has no pending path
        // and reports the end reached.
        if (aiLerp.reachedEndOfPath && !aiLerp.pathPending)
        {
            Task.current.Succeed();
        }
    }

    public Transform getNearestTarget(float size, bool gunSize = true)
    {
        // With gunSize true the passed size is ignored and replaced by range/16, the same reach
        // the destination tasks use.
        if (gunSize == true)
        {
            size = GetGun().range / 16;
        }

        return GameManager.instance.GetNearestEnemy(size, transform);
    }


    [Task]
    private bool GorusAlani()
    {
        Task.current.Succeed();
        // Reports true when an enemy is found within 5.
        Transform nearest = getNearestTarget(5, false);
        if (nearest == null)
        {
            return false;
        }

        return true;
    }


    [Task]
    private bool SeePlayer()
    {
        Transform closest = getNearestTarget(5, false);
        if (closest == null)
        {
            return false;
        }

        target = closest.position;
        Vector3 direction = target - gunFirePosition.position;

        // Casts from the muzzle towards the enemy. Line of sight counts as blocked only when the
        // first collider hit is tagged Wall.
        RaycastHit2D ray2D = Physics2D.Raycast(gunFirePosition.position, direction);
        bool isWall = false;
        Debug.DrawRay(gunFirePosition.position, direction, Color.red);

        if (ray2D.collider.CompareTag("Wall"))
        {
            isWall = true;
        }

        if (Task.isInspected)
        {
            Task.current.debugInfo = $"wall = {isWall}";
        }

        // The reach here is range/15 rather than range/16: with a range of 80 the enemy must be
        // closer than about 5.33 to the muzzle.
        if (direction.magnitude < GetGun().range / 15 && isWall == false)
        {
            return true;
        }

        return false;
    }

    [Task]
    public void SetTargetDestination()
    {
        float hedefMesafe = GetGun().range / 16;
        float randomDestDist = hedefMesafe - 0.5f;
        Vector3 newAIPos = GameManager.instance.getRandomPosWithInterval(randomDestDist, hedefMesafe,
            target);
        UpdateTargetPosition(newAIPos);
        Task.current.Succeed();
    }

    [Task]
    public void SetTargetDestinationHedef()
    {
        float hedefMesafe = GetGun().range / 16;
        float randomDestDist = hedefMesafe - 0.5f;
        // The point is picked on the task's first tick; later ticks wait for the bot to reach it.
        Vector3 newAIPos = aiDestination.target.position;
        if (Task.current.isStarting)
        {
            newAIPos = GameManager.instance.getRandomPosWithInterval(randomDestDist, hedefMesafe,
                target);
            UpdateTargetPosition(newAIPos);
        }
        // newAIPos holds the destination transform's position, so on later ticks the task succeeds
        // once the bot is within 0.1 of it.
        if (GameManager.instance.getDistance(transform.position, newAIPos) < 0.1f)
        {
            Task.current.Succeed();
        }
    }

    [Task]
    private bool ShotLinedUp()
    {
        // Measured from the body, not the muzzle, against range/16.
        if ((target - transform.position).magnitude > GetGun().range / 16)
            return false;

        return true;
    }

    [Task]
    public void TargetPerson()
    {
        // gunSize defaults to true, so the 0 is replaced by range/16.
        Transform closest = getNearestTarget(0);
        if (closest != null)
        {
            target = closest.transform.position;
            Task.current.Succeed();
        }
    }

    [Task]
    private bool Turn(float angle)
    {
        // Aims one unit from the body at the current facing plus angle degrees. For example,
        // facing 90 with angle 90 gives the direction (-1, 0).
        var p = rotatable.eulerAngles.z + angle;
        var v = new Vector3(Mathf.Cos(p * Mathf.Deg2Rad), Mathf.Sin(p * Mathf.Deg2Rad), 0);
        target = transform.position + v;
        return true;
    }
//This is a nice little action: it makes the character find the closest enemy and start running away the opposite way.
    [Task]
    public void TakeCover()
    {
        Transform closest = getNearestTarget(20, false);
        if (closest != null)
        {
            target = closest.position;
        }

        // Mirrors the threat through the bot: an enemy at (2,0) seen from (0,0) gives a goal at
        // (-2,0). If that point lies outside the game area, a random point is used instead.
        Vector3 directionToTarget = transform.position - target;
        Vector3 newPos = transform.position + directionToTarget;
        if (GameManager.instance.isInsideGameArea(newPos) == false)
        {
            newPos = new Vector3(Random.Range(-9.4f, 9.4f), Random.Range(-9.4f, 9f), 0);
        }

        UpdateTargetPosition(newPos);
        Task.current.Succeed();
    }

    [Task]
    public void TakeCoverUp()
    {
        // Same steps as TakeCover.
        Transform closest = getNearestTarget(20, false);
        if (closest != null)
        {
            target = closest.position;
        }

        Vector3 directionToTarget = transform.position - target;
        Vector3 newPos = transform.position + directionToTarget;
        if (GameManager.instance.isInsideGameArea(newPos) == false)
        {
            newPos = new Vector3(Random.Range(-9.4f, 9.4f), Random.Range(-9.4f, 9f), 0);
        }

        UpdateTargetPosition(newPos);
        Task.current.Succeed();
    }

    [Task]
    public void TakeHealthKit()
    {
        // Heads to the point the game manager returns as the closest health kit and succeeds at
        // once, without waiting for arrival.
        Vector3 coverPoint = GameManager.instance.getClosestHealthKit(transform.position);
        UpdateTargetPosition(coverPoint);
        Task.current.Succeed();
    }

    [Task]
    public bool IsHealthLessThan(float hp)
    {
        return health.health < hp;
    }

    [Task]
    public bool InDanger(float minDist = 1f)
    {
        Transform closest = getNearestTarget(minDist, false);
        if (closest == null)
        {
            return false;
        }

        return true;
    }

// This task makes the character look at its target.
// It uses the rotatable game object's rotation and a LookAt quaternion and makes it look at the target using Quaternion.Slerp().
// It's a leaf, so it returns Task.current.Succeed() when the angle between the visible angle of the target and the target vector is smaller than or equal to 5 degrees.
    [Task]
    public void LookAtTarget()
    {
        var dir = target - transform.position;
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        var q = Quaternion.AngleAxis(angle, Vector3.forward);
        // Each tick turns by the fraction Time.deltaTime*rotationSpeed of the remaining angle, so
        // the task normally runs over several ticks.
        rotatable.transform.rotation =
            Quaternion.Slerp(rotatable.transform.rotation, q, Time.deltaTime * rotationSpeed);

        var eulerAngle = rotatable.eulerAngles;
        // Facing vector rebuilt from the z angle, compared with dir in the check below.
        Vector3 v = new Vector3(Mathf.Cos(eulerAngle.z * Mathf.Deg2Rad),
            Mathf.Sin(rotatable.eulerAngles.z * Mathf.Deg2Rad), 0);

        if (Task.isInspected)
        {

            Task.current.debugInfo = string.Format("angle = {0}", Vector3.Angle(v, dir));
        }

        if (Vector3.Angle(v, dir) <= 5)
        {

            Task.current.Succeed();
        }
    }

    // This task calls our FireOnce() method on the agent, making it shoot its gun.

    [Task]
    public bool Fire()
    {
        FireOnce();
        return true;
    }

    //This IsReloading() task returns True when the agent should be reloading and False when it's not.
    [Task]
    public bool IsReloading()
    {
        return !canFire;
    }

    public void UpdateTargetPosition(Vector3 pos)
    {
        // Returns early while inactive or before Start has set aiDestination, because OnEnable
        // runs before Start.
        if (gameObject.activeInHierarchy == false)
            return;

        if (aiDestination == null)
            return;

        // The target is moved only while it exists and its object is active.
        if (aiDestination.target != null && aiDestination.target.gameObject.activeInHierarchy)
        {
            aiDestination.target.position = pos;
            for (int i = 0; i < ais.Length; i++)
            {
                if (ais[i] != null)
                    ais[i].SearchPath();
            }
        }
    }

    public void InitAI()
    {
		
        Guns assignedGun = null;
        if (ServerManager.instance.server == Servers.Standart)
        {
            // In the standard server the gun is random, with a one-in-three chance (value 2 out
            // of 0..2) of being an elite commander.
            assignedGun= MainMenu.instance.guns[Random.Range(0, MainMenu.instance.guns.Length)];
            int rndCmode = Random.Range(0, 3);
            if (rndCmode == 2)
            {
                isEliteCommander = true;
            }
            else
            {
                isEliteCommander = false;
            }
        }
        else if (ServerManager.instance.server == Servers.OnlyPistol)
        {
            // Fixed indices 0, 2 and 4 pick the gun, and each of the three single-gun servers
            // makes the bot an elite commander.
            assignedGun = MainMenu.instance.guns[0];
            isEliteCommander = true;
        }
        else if (ServerManager.instance.server == Servers.OnlyShotgun)
        {
            assignedGun = MainMenu.instance.guns[2];
            isEliteCommander = true;
        }
        else if (ServerManager.instance.server == Servers.OnlySniper)
        {
            assignedGun = MainMenu.instance.guns[4];
            isEliteCommander = true;
        }
        

        // Integer Random.Range excludes its upper bound, so every colour index can come up and
        // badge ids run 0..3.
        Colors assignedColor = MainMenu.instance.colors[Random.Range(0, MainMenu.instance.colors.Length)];
        int assignedBadgeId = Random.Range(0, 4);

        scores.userName = InGame.instance.GetRandomName();
        InitNameAndBadge(scores.userName, true);
        SetParameters(assignedGun, assignedBadgeId, assignedColor);
        // aiLerp is fetched in OnEnable, so it is already set here on the first enable.
        aiLerp.speed = moveSpeed;
    }

    public void SetRandomKill(int min, int max)
    {
        // Upper bound excluded: SetRandomKill(0,5) gives 0..4.
        scores.kill = Random.Range(min, max);
    }

    private void OnEnable()
    {
        // Fetched here because InitAI, called next, uses it before Start runs.
        aiLerp = GetComponent<AILerp>();
        EventManager_OnStartGame();
    }

    public void SpawnAI()
    {
        EventManager.instance.SpawnAI();
    }

    private void OnDestroy()
    {
        // Resets the behaviour tree and stops its coroutines, then kills DOTween tweens on this
        // transform and stops this object's own coroutines.
        GetComponent<PandaBehaviour>().Reset();
        GetComponent<PandaBehaviour>().StopAllCoroutines();

        transform.DOKill();
        StopAllCoroutines();
    }

    #region events

    private void EventManager_OnStartGame()
    {
        InitAI();
    }

    #endregion

    #region shooting

    public override IEnumerator fireRoutine()
    {
        // Each pass clears fireRateTimeOK, so any other fire coroutine started meanwhile exits at
        // once until the wait ends.
        while (canFire && fireRateTimeOK && fireInterval == true)
        {
            fireRateTimeOK = false;
            bullet -= 1;
            // The shot that empties the magazine still fires. Reloading then runs in parallel, and
            // canFire blocks the next pass.
            if (bullet <= 0)
            {
                canFire = false;
                StartCoroutine(reloading());
            }

            if (GameManager.instance.gameOver != true)
            {
                float uzaklik = GameManager.instance.getDistance(transform.position,
                    Playerr.instance.transform.position);
                // There is no sound beyond 6 from the player. Under 3 it plays at the current
                // volume; between 3 and 6 it plays at 0.05, and the volume is then set to 0.14.
                if (uzaklik < 6)
                {
                    if (uzaklik < 3)
                    {
                        SoundManager.instance.soundClips[4].source = GetGun().fireSound;
                        SoundManager.instance.PlaySound(AudioClipType.AIFire);
                    }
                    else
                    {
                        SoundManager.instance.SoundVolumeSetter(0.05f);
                        SoundManager.instance.soundClips[4].source = GetGun().fireSound;
                        SoundManager.instance.PlaySound(AudioClipType.AIFire);
                        SoundManager.instance.SoundVolumeSetter(0.14f);
                    }
                }
            }

            angle = rotatable.eulerAngles.z;
            Transform bulletClone = Instantiate(bulletPrefab.transform);
            // Gun id 2 splits damage: the centre bullet and four pellets each carry damage/3.3, so
            // five hits total about 1.52 times damage.
            if (GetGun().id == 2)
                bulletClone.GetComponent<Bullet>().damage = damage / 3.3f;
            else
                bulletClone.GetComponent<Bullet>().damage = damage;
            bulletClone.GetComponent<Bullet>().gonderen = scores;
            bulletClone.transform.localPosition = gunFirePosition.position;
            bulletClone.rotation = Quaternion.Euler(Vector3.forward * angle);
            bulletClone.SetParent(bulletParent);
            angle %= 360.0f;

            endValue = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            FireBullet(bulletClone, endValue);
            //Shotgun

            Transform[] shotgunbullet = new Transform[4];
            if (GetGun().id == 2)
            {
                int acisi = 0;
                int sign = 1;
                for (int i = 0; i < 4; i++)
                {
                    // Pellet offsets come out as -7, +7, -14, +14 degrees: acisi grows by 7 on
                    // even steps and sign flips on odd steps.
                    if (i % 2 == 1)
                        sign *= -1;
                    else
                        acisi += 7;
                    shotgunbullet[i] = Instantiate(bulletPrefab.transform);
                    shotgunbullet[i].transform.localPosition = gunFirePosition.position;
                    shotgunbullet[i].GetComponent<Bullet>().damage = damage / 3.3f;
                    shotgunbullet[i].GetComponent<Bullet>().gonderen = scores;
                    shotgunbullet[i].rotation = Quaternion.Euler(Vector3.forward * (angle + sign * acisi));
                    shotgunbullet[i].SetParent(bulletParent);
                    endValue = new Vector3(Mathf.Cos((angle + sign * acisi) * Mathf.Deg2Rad),
                        Mathf.Sin((angle + sign * acisi) * Mathf.Deg2Rad), 0);
                    FireBullet(shotgunbullet[i], endValue);
                }
            }

            // After fireRate seconds the loop tests its flags again, and with fireInterval still
            // true (as after FireHold) it keeps shooting.
            yield return new WaitForSeconds(fireRate);
            fireRateTimeOK = true;
        }
    }

    public void FireOnce()
    {
        // StartCoroutine runs the routine up to its first yield at once, so one shot leaves while
        // fireInterval is true. Clearing it afterwards ends the loop after the wait.
        fireInterval = true;
        StartCoroutine(fireRoutine());
        fireInterval = false;
    }

    public void FireHold()
    {
        fireInterval = true;
        StartCoroutine(fireRoutine());
    }

    public void FireStop()
    {
        fireInterval = false;
    }

    public override IEnumerator reloading()
    {
        // Fixed four-second reload. Clearing fireInterval also ends any held fire.
        yield return new WaitForSeconds(4);
        bullet = GetGun().bulletCount;
        canFire = true;
        fireInterval = false;
    }

    public override void TakeKill()
    {
        scores.kill++;
        // Re-sorts the scoreboard after each kill.
        InGame.instance.sortScores(InGame.instance.nicknameScores);
    }

    #endregion
}
