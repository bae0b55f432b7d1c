/*
 * Applies a pickup when the object tagged Player enters its trigger. It plays the pickup sound on
 * the player, routes the type to the matching player method and then destroys the pickup. Gun
 * types go through SendMessage to getPowerUp, shield to gainShield, slowMo to PlayerShooting in a
 * child, and speedUp to SpeedUp with a speed of 6.
 */
using UnityEngine;

public class PowerupScript : MonoBehaviour {
	///<summary>
	/// Represents the type of powerup. 
	/// </summary>
    public enum powerupType{ none, shield, speedUp, minigun, burst, goldenGun, slowMo};
    ///<summary>
	/// Type of powerup
	/// </summary>
    public powerupType type;
    public AudioClip powerUpSound;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
            other.GetComponent<AudioSource>().PlayOneShot(powerUpSound);
            if (type == powerupType.minigun || type == powerupType.burst ||
                type == powerupType.goldenGun)
            {
                // SendMessage reaches only components on the player object itself, such as
                // PlayerHUD, which forwards the type to PlayerShooting.
                other.gameObject.SendMessage("getPowerUp", type);
            }
            else if (type == powerupType.shield)
            {
                other.SendMessage("gainShield");
            }
            else if (type == powerupType.slowMo)
            {
                other.gameObject.GetComponentInChildren<PlayerShooting>().slowDown();
            }
			else if (type == powerupType.speedUp)
			{
                other.SendMessage("SpeedUp", 6);
			}
			// A pickup of type none is still consumed, with only its sound played.
			Destroy(gameObject);
		}
	}
}
