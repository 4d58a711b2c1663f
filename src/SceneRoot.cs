using UnityEngine;

/// <summary>
/// The start the engine calls, as the room scene would: the camera, the room UI and the model to
/// paint, pitch -> model (VoxelModelCOM, VoxelOperateCOM) -> dummy.
/// </summary>
public class SceneRoot : MonoBehaviour
{
    public static SceneRoot Instance;

    /// <summary>
    /// The .nemo/.bytes model file the scene opens.
    /// </summary>
    public string ModelPath;
    public CameraMgr CameraMgr;
    public RoomUI RoomUI;
    public VoxelModelCOM Model;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        MultiLanguage.Instance.Init();
        CameraMgr = NewChild("MainCamera", transform).AddComponent<CameraMgr>();
        RoomUI = NewChild("RoomUI", transform).AddComponent<RoomUI>();
        var model = NewChild("Model", NewChild("Pitch", transform).transform);
        NewChild("Dummy", model.transform);
        Model = model.AddComponent<VoxelModelCOM>();
        model.AddComponent<VoxelOperateCOM>();
        Model.ReadNemo(ModelPath);
        // Far enough back to see the whole model.
        CameraMgr.transform.position = new Vector3(0f, 0f, -(Voxel.CenterOffset.magnitude * 2f + 10f));
    }

    GameObject NewChild(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Ends the video review's shot. Filming the screen needs the engine's renderer, which is not
    /// here: nothing is filmed, so there is nothing to stop.
    /// </summary>
    public void StopShot()
    {
    }
}
