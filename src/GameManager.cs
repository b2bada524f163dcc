/*
 * Shows the level-complete panel when its LevelComplete method is called.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject levelCompletePanel;

    public void LevelComplete()
    {
        levelCompletePanel.SetActive(true);
    }
}
