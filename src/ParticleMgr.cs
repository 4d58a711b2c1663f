using UnityEngine;

/// <summary>
/// Hands out the paint particle, placed at the painted voxel.
/// </summary>
public class ParticleMgr
{
    private static ParticleMgr _instance;
    public static ParticleMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ParticleMgr();
            }
            return _instance;
        }
    }

    public ParticleSystem NewParticle(Voxel vox)
    {
        var go = new GameObject("Particle");
        go.transform.SetParent(vox.transform);
        go.transform.localPosition = Vector3.zero;
        return go.AddComponent<ParticleSystem>();
    }
}
