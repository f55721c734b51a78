/*
 * Serializable weapon record edited in the inspector; WeaponObj reads its sprite, name and id to
 * build a tile.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Guns
{
    public string name;
    public int id;
    public float weight;
    public int damage;
    public int range;
    public int fireRate;
    public int accuracy;
    public int bulletCount;
    public Sprite gunSprite;
    public Sprite gunSpriteInGame;
    public AudioClip fireSound;
}
