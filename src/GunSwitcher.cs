using UnityEngine;

/// <summary>
/// Sits on the gun object; PlayerShooting names the model to show ("basic", "burst", "golden" or
/// "minigun") and the others are hidden.
/// </summary>
public class GunSwitcher : MonoBehaviour {

    public GameObject[] guns;

    public void SwitchGun(string gunName)
    {
        foreach (GameObject gun in guns)
        {
            gun.SetActive(gun.name == gunName);
        }
    }
}
