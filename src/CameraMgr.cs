using UnityEngine;

/// <summary>
/// The room's camera, looking along +z at the model.
/// </summary>
public class CameraMgr : MonoBehaviour
{
    public Camera MainCamera;

    void Awake()
    {
        MainCamera = gameObject.AddComponent<Camera>();
    }
}
