using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character (bot or player): its gun, hit points, bullets and death.
/// </summary>
public abstract class Person : MonoBehaviour
{
    public Health health;
    public Scores scores;
    public Transform gunFirePosition;
    public float rotationSpeed = 10;
    public bool canFire = true;
    public bool fireRateTimeOK = true;
    public int bullet;
    public float damage;
    // Seconds between shots.
    public float fireRate;
    public float moveSpeed;
    public Vector3 endValue;
    public Transform bulletParent;
    public bool isEliteCommander;
    public bool isDead;
    public float maxHealth = 100;
    public SpriteRenderer body;
    public Text nameText;
    public Image badgeImage;
    Guns gun;

    public Guns GetGun()
    {
        return gun;
    }

    public void InitNameAndBadge(string name, bool isAI)
    {
        nameText.text = name;
        badgeImage.gameObject.SetActive(isEliteCommander);
    }

    public void SetParameters(Guns gun, int badgeId, Colors color)
    {
        this.gun = gun;
        damage = gun.damage;
        bullet = gun.bulletCount;
        fireRate = 10f / gun.fireRate;
        // The player's armour weighs on it too.
        moveSpeed = 100f / (20f + gun.weight + (this is Playerr ? MainMenu.instance.armor / 3 : 0));
        body.color = color.color;
        scores.isCommander = isEliteCommander;
        scores.badgeSprite = CommanderPageScreen.instance.badges[badgeId];
        badgeImage.sprite = scores.badgeSprite;
        health.health = maxHealth;
        if (this is AI)
        {
            float s = GameManager.instance.areaSize - 0.5f;
            transform.position = new Vector3(Random.Range(-s, s), Random.Range(-s, s), 0);
        }
    }

    /// <summary>
    /// Flies the bullet its gun's range (range / 16 units) at 10 units a second; a bullet that
    /// burst on the way (its collider off) is left to Bullet to destroy.
    /// </summary>
    public void FireBullet(Transform bullet, Vector3 direction)
    {
        float distance = GetGun().range / 16f;
        bullet.DOMove(bullet.position + direction * distance, distance / 10f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (bullet != null && bullet.GetComponent<BoxCollider2D>().enabled)
            {
                Destroy(bullet.gameObject);
            }
        });
    }

    public abstract IEnumerator fireRoutine();

    public abstract IEnumerator reloading();

    public abstract void TakeKill();

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isDead)
            return;
        if (other.CompareTag("HealthKit"))
        {
            health.health = maxHealth;
            return;
        }
        if (!other.CompareTag("Bullet"))
            return;
        Bullet hit = other.GetComponent<Bullet>();
        if (hit.gonderen == scores)
            return;
        health.health -= hit.damage;
        if (health.health > 0)
            return;

        isDead = true;
        // A shooter destroyed since it fired compares equal to null but keeps its name.
        Scores shooter = hit.gonderen;
        bool shooterAlive = shooter != null;
        if (shooterAlive)
        {
            shooter.GetComponent<Person>().TakeKill();
        }
        InGame.instance.NotifyMessage(shooter.userName, scores.userName,
            shooter.Id == -1 || (shooterAlive && shooter.CompareTag("Player")));

        if (this is Playerr)
        {
            // Playerr leaves play, and the screen is captured, on OnGameOver.
            EventManager.instance.GameOver();
            return;
        }
        if (ServerManager.instance.gameMode == GameMode.Normal)
        {
            ((AI)this).SpawnAI();
        }
        Destroy(gameObject);
        if (ServerManager.instance.gameMode == GameMode.DeathMatch && !GameManager.instance.gameOver)
        {
            AIManager.instance.DeathMatchControl();
        }
    }
}
