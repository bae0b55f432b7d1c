using UnityEngine;

/// <summary>
/// On the main camera: keeps it at the player's x plus the player's camera offset; y and z stay.
/// </summary>
public class CameraFollow : MonoBehaviour {

    public PlayerMovement player;

    void Update () {
        transform.position = new Vector3(player.transform.position.x + player.GetCameraOffset(),
                                         transform.position.y, transform.position.z);
    }
}
