/*
 * Asks Android for external-storage write permission on Awake, then each time the app regains
 * focus, for example after the permission dialog closes, logs whether it was granted.
 */
using UnityEngine;
using UnityEngine.Android;

public class PermissionCallback : MonoBehaviour
{
    void Awake()
    {
        Permission.RequestUserPermission(Permission.ExternalStorageWrite);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            if (Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
            {
                Debug.Log("Storage write permission granted");
            }
            else
            {
                Debug.Log("Storage write permission denied");
            }
        }
    }
}
