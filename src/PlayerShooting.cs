/*
 * Fires projectiles toward the mouse, using a primary gun with unlimited shots and a secondary gun
 * loaded by powerups. Each frame both timers grow. While Fire1 is held, the secondary gun fires if
 * its timer has passed its rate and ammo remains; otherwise the primary fires once its own timer
 * allows, but only when no secondary ammo is left. getPowerUp fills the secondary fields and
 * switches the visible gun through GunSwitcher; when ammo runs out, the HUD icon is removed and
 * the basic gun returns. Spawned projectiles are listed and destroyed once they leave the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShooting : MonoBehaviour {

    // primary gun
	public float primaryFireRate;
	public float primaryProjectileVelocity;
    public float primaryProjectilesPerFire;
    public float primarySpread;
    float primaryTimer;
    public AudioClip primaryShotSound;

    // hidden in the inspector
    [HideInInspector]
    public float secondaryFireRate;
    [HideInInspector]
    public float secondaryProjectileVelocity;
    [HideInInspector]
    public float secondaryProjectilesPerFire;
    [HideInInspector]
	public float secondarySpread;
    [HideInInspector]
    public bool isGold;
	float secondaryTimer;
	/// <summary>
	/// Nullable, but Start sets it to 0. The comparisons below treat null as neither above nor
	/// equal to 0.
	/// </summary>
	public int? secondaryAmmo;
    PowerupScript.powerupType secondaryType;
    /// <summary>
    /// Maps the three gun powerups to the names sent to GunSwitcher.SwitchGun. Indexing a type with
    /// no entry would throw.
    /// </summary>
    Dictionary<PowerupScript.powerupType, string> gunNames;

    // prefabs
	public GameObject projectilePrefab;
	public Transform muzzle;
    public GameObject slowMoEffect;

    // list of projectiles
    List<GameObject> Projectiles = new List<GameObject>();
    System.Random rand = new System.Random();
    void Start()
    {
        // Starting at the rate lets the first primary shot fire one frame after Start, because the
        // check needs strictly greater.
        primaryTimer = primaryFireRate;
        gunNames = new Dictionary<PowerupScript.powerupType, string>();
        gunNames.Add(PowerupScript.powerupType.burst, "burst");
        gunNames.Add(PowerupScript.powerupType.goldenGun, "golden");
        gunNames.Add(PowerupScript.powerupType.minigun, "minigun");
		secondaryAmmo = 0;

    }

	void Update () {
        primaryTimer += Time.deltaTime;
        secondaryTimer += Time.deltaTime;

        // The secondary gun takes priority whenever it has ammo and its timer allows.
        if (Input.GetButton("Fire1") && secondaryTimer > secondaryFireRate &&
            secondaryAmmo > 0)
        {
            fire(secondaryProjectileVelocity, secondaryProjectilesPerFire, secondarySpread, 
                 isGold);
            secondaryAmmo--;
            secondaryTimer = 0;

            if(secondaryAmmo <= 0)
            {
                gameObject.GetComponentInParent<PlayerHUD>().RemovePowerup();
                // Ammo ran out on this shot, so the icon and the gun model return to the basic
                // state.
                gameObject.GetComponentInChildren<GunSwitcher>().SwitchGun("basic");
            }
        }
        else if (Input.GetButton("Fire1") && primaryTimer > primaryFireRate)
        {
            // While secondary ammo remains, the primary gun is silent even between secondary
            // shots. For example, the burst gun fires once a second and nothing fires in between.
            if(secondaryAmmo == 0)
            {
                GetComponentInChildren<GunSwitcher>().SwitchGun("basic");
                fire(primaryProjectileVelocity, primaryProjectilesPerFire, primarySpread, false);
				primaryTimer = 0;
				GetComponent<AudioSource>().PlayOneShot(primaryShotSound);
            }
        }

        // Cleaning up off-screen projectiles
		for (int i = 0; i < Projectiles.Count; i++) {
			GameObject obj = Projectiles[i];
			// Projectiles destroyed elsewhere compare equal to null through Unity's overloaded ==,
			// and they are skipped here.
			if (obj != null) {
				Vector3 screenPoint = Camera.main.WorldToScreenPoint(obj.transform.position);
                // The screen is checked in pixels, with a 10-pixel margin allowed only on the left
                // edge.
                if (screenPoint.y > Screen.height || screenPoint.y < 0 ||
                    screenPoint.x > Screen.width || screenPoint.x < -10) {
        			Projectiles.Remove(obj);
					DestroyObject(obj);
				}
			}
		}
	}

    void fire(float velocity, float numberProjectiles, float spread, bool gold)
    {
        // The count is a float, so a fractional value spawns one extra projectile; 24 spawns
        // exactly 24.
        for (int i = 0; i < numberProjectiles; i++)
        {
            GameObject projectile_object = Instantiate(projectilePrefab,
                                                       muzzle.position,
                                                       transform.rotation);

            if(gold)
            {
                projectile_object.SendMessage("makeGold");
            }
            
            // target mouse position
            Vector3 aimTarget = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            aimTarget.z = 0;

            // random spread
            aimTarget.x += - spread / 2 + (float)rand.NextDouble() * spread;
            aimTarget.y += - spread / 2 + (float)rand.NextDouble() * spread;

            Vector3 difference = aimTarget - projectile_object.transform.position;

            // Shots aimed behind the muzzle fly at half speed. Burst's 35 becomes 17.5 when aimed
            // backwards.
            if(difference.x < 0)
            {
                projectile_object.GetComponent<Rigidbody2D>().velocity = 
                    new Vector2(velocity / 2 * difference.normalized.x,
                                velocity / 2 * difference.normalized.y);
            }
            else
            {
                projectile_object.GetComponent<Rigidbody2D>().velocity =
                    new Vector2(velocity * difference.normalized.x,
                                velocity * difference.normalized.y);
            }

            // Kept so that Update can destroy the projectile once it leaves the screen.
            Projectiles.Add(projectile_object);
        }
    }

    /// <summary>
    /// Ammo values: burst 12 shots of 24 projectiles, minigun 250, golden gun 10. The gunNames values are
    /// the gun names GunSwitcher receives, so any new gun type needs an entry there.
    /// </summary>
    public void getPowerUp(PowerupScript.powerupType type)
    {
        secondaryType = type;
        switch (type)
        {
            case PowerupScript.powerupType.burst:
                secondaryAmmo = 12;
                secondarySpread = 4;
                secondaryProjectilesPerFire = 24;
                // One shot per second, each spawning 24 projectiles.
                secondaryFireRate = 1;
                secondaryProjectileVelocity = 35;
                isGold = false;
                GetComponentInChildren<GunSwitcher>().SwitchGun(gunNames[secondaryType]);
                break;
            case PowerupScript.powerupType.minigun:
                secondaryAmmo = 250;
                secondarySpread = 2;
                secondaryProjectilesPerFire = 1;
                // Update fires at most once per frame, so this rate only limits the minigun above
                // 100 frames per second.
                secondaryFireRate = 0.01f;
                secondaryProjectileVelocity = 15;
                isGold = false;
                GetComponentInChildren<GunSwitcher>().SwitchGun(gunNames[secondaryType]);
                break;
            case PowerupScript.powerupType.goldenGun:
                secondaryAmmo = 10;
                secondarySpread = 0;
                secondaryProjectilesPerFire = 1;
                secondaryFireRate = 0.5f;
                secondaryProjectileVelocity = 75;
                isGold = true;
                GetComponentInChildren<GunSwitcher>().SwitchGun(gunNames[secondaryType]);
                break;
            // Other types change only secondaryType, so a loaded secondary gun keeps its ammo and
            // settings.
            default:
                break;
        }
    }

    public void slowDown()
    {
        slowMoEffect.SetActive(true);
        // WaitForSeconds runs on scaled time, so the 4 seconds below last about 13.3 real seconds
        // at 0.3.
        Time.timeScale = 0.3f;
        StartCoroutine(waitToSpeedUp());
    }
    IEnumerator waitToSpeedUp()
    {
        yield return new WaitForSeconds(4);
        slowMoEffect.SetActive(false);
        Time.timeScale = 1f;
    }
}
