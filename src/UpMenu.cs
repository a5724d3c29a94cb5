/*
 * Leaves fullscreen on Awake, and exit quits the application.
 */
using UnityEngine;

public class UpMenu : MonoBehaviour
{
    private void Awake()
    {
        Screen.fullScreen = false;

    }

    public void exit()
    {
        Application.Quit();
    }
}
