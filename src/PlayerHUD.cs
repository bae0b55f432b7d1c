/*
 * Keeps the running score on screen and shows an icon for the current powerup. The score rises by
 * one every physics step and by any amount passed to IncreaseScore, and GetScore reads it back. A
 * powerup type received here sets the icon's sprite and is then passed on to PlayerShooting in a
 * child object. RemovePowerup hides the icon again.
 */
using UnityEngine.UI;
using UnityEngine;

public class PlayerHUD : MonoBehaviour {

    int score;
    public Text scoreText;
    public Image powerupIcon;
    public Sprite burstSprite;
    public Sprite minigunSprite;
    public Sprite goldengunSprite;
    public Sprite shieldSprite;
    public Sprite slowmoSprite;
    public Sprite speedupSprite;

    void FixedUpdate () {
       // Counts physics steps. At Unity's default 0.02 s fixed step, that adds 50 points per
       // second on top of IncreaseScore.
       score++;
       scoreText.text = score.ToString();
    }

    public void IncreaseScore(int s)
    {
        score += s;
    }

    public int GetScore()
    {
        return score;
    }

    /// <summary>
    /// Private, so it is reached by name, such as through PowerupScript's
    /// SendMessage("getPowerUp").
    /// </summary>
    void getPowerUp(PowerupScript.powerupType t)
    {
		// The icon is enabled before the switch, so a type with no case below shows whatever
		// sprite the icon already held.
		powerupIcon.GetComponent<Image> ().enabled = true;
        switch (t)
        {
            case PowerupScript.powerupType.burst:
                powerupIcon.GetComponent<Image>().sprite = burstSprite;
                break;
            case PowerupScript.powerupType.shield:
                powerupIcon.GetComponent<Image>().sprite = shieldSprite;
                break;
            case PowerupScript.powerupType.speedUp:
                powerupIcon.GetComponent<Image>().sprite = speedupSprite;
                break;
            case PowerupScript.powerupType.minigun:
                powerupIcon.GetComponent<Image>().sprite = minigunSprite;
                break;
            case PowerupScript.powerupType.goldenGun:
                powerupIcon.GetComponent<Image>().sprite = goldengunSprite;
                break;
            case PowerupScript.powerupType.slowMo:
                powerupIcon.GetComponent<Image>().sprite = slowmoSprite;
                break;
            default:
                break;
        }
        // Every type is forwarded. PlayerShooting changes its secondary gun only for burst,
        // minigun and goldenGun.
        this.gameObject.GetComponentInChildren<PlayerShooting>().getPowerUp(t);
    }

    public void RemovePowerup()
    {
        powerupIcon.GetComponent<Image>().enabled = false;
    }
}
