/*
 * Holds the arena's bounds and health kits, answers distance and position questions for
 * characters, and tracks whether a match is running. gameOver follows EventManager's start and
 * game-over events while enabled. GetNearestEnemy walks AIManager's AiParent, so only its children
 * are candidates, and random positions are kept inside the area or clamped into it.
 */
using UnityEngine;

/// <summary>
/// The arena (-areaSize..areaSize on x and y), its health kits and whether a match is over.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public Transform[] healthKits;
    /// <summary>
    /// A match counts as over until OnStartGame arrives.
    /// </summary>
    public bool gameOver = true;
    public float areaSize = 10;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public float getDistance(Vector3 a, Vector3 b)
    {
        return (a - b).magnitude;
    }

    public bool isInsideGameArea(Vector3 p)
    {
        return Mathf.Abs(p.x) < areaSize && Mathf.Abs(p.y) < areaSize;
    }

    /// <summary>
    /// A few random tries at the ring around centre; if none lies in the arena, the last one is
    /// clamped to it.
    /// </summary>
    public Vector3 getRandomPosWithInterval(float min, float max, Vector3 centre)
    {
        Vector3 p = centre;
        // Up to 20 tries, each at a random angle and a radius in min..max around centre.
        for (int i = 0; i < 20; i++)
        {
            float a = Random.Range(0f, 360f) * Mathf.Deg2Rad;
            p = centre + new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * Random.Range(min, max);
            if (isInsideGameArea(p))
            {
                return p;
            }
        }
        return ClampToArea(p);
    }

    // Half a unit off the walls.
    public Vector3 ClampToArea(Vector3 p)
    {
        // With areaSize 10 the limit is ±9.5, so (12, -3) becomes (9.5, -3); z is always set to 0.
        float s = areaSize - 0.5f;
        return new Vector3(Mathf.Clamp(p.x, -s, s), Mathf.Clamp(p.y, -s, s), 0);
    }

    public Transform GetNearestEnemy(float size, Transform self)
    {
        Transform nearest = null;
        foreach (Transform t in AIManager.instance.AiParent)
        {
            // Skips itself, inactive characters and dead ones.
            if (t == self || !t.gameObject.activeInHierarchy || t.GetComponent<Person>().isDead)
                continue;
            float d = getDistance(self.position, t.position);
            if (d <= size)
            {
                // size shrinks to the best distance so far, so later ones must be no farther; on a
                // tie the later one wins.
                size = d;
                nearest = t;
            }
        }
        return nearest;
    }

    public Vector3 getClosestHealthKit(Vector3 position)
    {
        // With no kits, the position itself comes back.
        Vector3 closest = position;
        float min = float.MaxValue;
        foreach (Transform kit in healthKits)
        {
            if (getDistance(position, kit.position) < min)
            {
                min = getDistance(position, kit.position);
                closest = kit.position;
            }
        }
        return closest;
    }

    private void OnEnable()
    {
        EventManager.OnStartGame += EventManager_OnStartGame;
        EventManager.OnGameOver += EventManager_OnGameOver;
    }

    private void OnDisable()
    {
        EventManager.OnStartGame -= EventManager_OnStartGame;
        EventManager.OnGameOver -= EventManager_OnGameOver;
    }

    void EventManager_OnStartGame()
    {
        gameOver = false;
    }

    void EventManager_OnGameOver()
    {
        gameOver = true;
    }
}
