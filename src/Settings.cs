using UnityEngine;

public class Settings : MonoBehaviour
{

    void Awake()
    {
        // vSync is turned off so that the 60 fps cap below is the one that limits the frame rate.
        QualitySettings.vSyncCount = 0; //Invalida el vsync
        Application.targetFrameRate = 60;   //Stablece el framerate hasta 60
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
