/*
 * Turns a fired bullet into a short impact effect when it touches a wall, background, player or
 * bot. Particles play, the collider and sprite are switched off so it can neither hit again nor
 * show, and the object is destroyed 0.46 seconds later. The shooter sets gonderen and damage when
 * it spawns the bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Scores gonderen;
    public float damage;
    public ParticleSystem ps;
    public SpriteRenderer spriteRenderer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Wall"))
        {
            StartCoroutine(bulletExplosionAnim());
        }

        if (collision.CompareTag("Background") ||
            collision.CompareTag("Player") ||
            collision.CompareTag("AI"))
        {
            StartCoroutine(bulletExplosionAnim());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
    }
    private IEnumerator bulletExplosionAnim()
    {
        ps.Play();
        transform.GetComponent<BoxCollider2D>().enabled = false;
        spriteRenderer.enabled = false;
        yield return new WaitForSeconds(0.46f);
        Destroy(gameObject);
    }
}
