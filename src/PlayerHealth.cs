/*
 * Tracks the player's health, shield and death. TakeDamage first spends a held shield; otherwise
 * it subtracts the damage and swaps the sprite once health falls to two thirds and then to one
 * third of maxHealth. At zero or below, Die freezes the player, stores the PlayerHUD score in
 * PlayerPrefs under "score" and loads GameOverScreen once the death sound has had time to play.
 * Meanwhile Update slides the body down and to the left over that same span.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class PlayerHealth : MonoBehaviour {

    float currentHealth;
    public float maxHealth = 9;
    /// <summary>
    /// Only indices 1 and 2 are read, so the array needs at least three sprites.
    /// </summary>
    public Sprite[] DamageStates;
	public AudioClip damageSound;
	public AudioClip deathSound;

    bool alive = true;
    bool shield;
    public SpriteRenderer ShieldSprite;
    public Sprite shieldImg;
    public Sprite brokenShieldImg;
    public AudioClip brokenShieldSound;

    float delta;
    Vector3 startPos;

	// Use this for initialization
	void Start () {
        currentHealth = maxHealth;
        ShieldSprite.gameObject.SetActive(false);
	}
	
    void Update()
    {
        if (!alive)
        {
            // Moves 7 units left and 2 down from the spot where death happened. Lerp clamps t at
            // 1, so the body stops there when delta reaches the sound's length.
            transform.position = Vector3.Lerp(startPos, new Vector3(startPos.x - 7, startPos.y - 2), delta/deathSound.length);
            delta += Time.deltaTime;
        }
    }

    /// <summary>
    /// Reached by name through SendMessage("gainShield") from PowerupScript.
    /// </summary>
    void gainShield()
    {
        shield = true;
        ShieldSprite.gameObject.SetActive(true);
        ShieldSprite.sprite = shieldImg;
    }

	public void TakeDamage(float damage) {
        // A shield absorbs one whole hit, however large the damage.
        if (shield) {
            shield = false;
            ShieldSprite.sprite = brokenShieldImg;
            ShieldSprite.gameObject.GetComponent<AudioSource>().PlayOneShot(brokenShieldSound);
            // Leaves the broken-shield sprite visible for half a second before hiding it.
            StartCoroutine(WaitToBreak());
        } else {
            currentHealth -= damage;
            // The lowest band is checked first. With maxHealth 9, health 6 shows DamageStates[1],
            // health 3 shows DamageStates[2], and health 7 keeps the current sprite with no sound.
            if (currentHealth <= 0) {
                StartCoroutine(Die());
            } else if (currentHealth <= maxHealth / 3) {
				GetComponent<AudioSource> ().PlayOneShot (damageSound);
                GetComponent<SpriteRenderer>().sprite = DamageStates[2];
            } else if (currentHealth <= 2 * maxHealth / 3) {
				GetComponent<AudioSource> ().PlayOneShot (damageSound);
                GetComponent<SpriteRenderer>().sprite = DamageStates[1];
            }
        }
    }

    IEnumerator Die()
    {
        alive = false;
        // Saved so that Update can slide the body from this point.
        startPos = transform.position;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<PlayerMovement>().enabled = false;
		GetComponent<AudioSource> ().PlayOneShot (damageSound);
		GetComponent<AudioSource> ().PlayOneShot (deathSound);
        // ScoreDisplay on the game-over screen reads this value.
        PlayerPrefs.SetInt("score", GetComponent<PlayerHUD>().GetScore());
        // A static body ignores physics, so only the Lerp in Update moves it.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        yield return new WaitForSeconds(deathSound.length);

        Debug.Log(GetComponent<Rigidbody2D>().velocity);
		// transition to next screen
        SceneManager.LoadScene("GameOverScreen");
	}

    IEnumerator WaitToBreak()
    {
        yield return new WaitForSeconds(0.5f);
        ShieldSprite.gameObject.SetActive(false);
    }
}
