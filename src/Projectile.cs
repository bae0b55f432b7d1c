using UnityEngine;

/// <summary>
/// The projectile prefab's script; PlayerShooting sends makeGold to the golden gun's shots.
/// </summary>
public class Projectile : MonoBehaviour {

    public Sprite goldSprite;

    void makeGold()
    {
        GetComponent<SpriteRenderer>().sprite = goldSprite;
    }
}
