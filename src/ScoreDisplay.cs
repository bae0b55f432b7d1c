/*
 * Shows the score that PlayerHealth stored under "score", or 0 if none is stored.
 */
using UnityEngine.UI;
using UnityEngine;

public class ScoreDisplay : MonoBehaviour
{
    void Start()
    {
        gameObject.GetComponent<Text>().text = "Your Score: " + PlayerPrefs.GetInt("score").ToString();
    }
}
