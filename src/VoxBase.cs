/*
 * Base component for one voxel. It holds the voxel's byte grid coordinates X, Y and Z and the
 * index I, places its transform from them, and builds string keys for itself and its six face
 * neighbours. Positions are shifted by the shared static CenterOffset, so that offset must be set
 * before SetPos or SetLocalPos is called. The bytes after X are stored with Y and Z swapped, which
 * SetXYZIData undoes and VoxelBytes redoes.
 */
using UnityEngine;

public class VoxBase : MonoBehaviour
{

    public byte X;
    public byte Y;
    public byte Z;
    public byte I;


    protected bool painted;                             //上色标志
    protected Renderer _renderer;                       //渲染组件
    /// <summary>
    /// Cached neighbour keys, cleared whenever coordinates are loaded so that RoundVoxel rebuilds
    /// them.
    /// </summary>
    protected string[] rvs;                             //相邻体素

    protected int _paintIndex = -1;                     //paintColor 索引 用于保存与读取 

    /// <summary>
    /// 4 coordinate and index bytes plus a 4-byte paint index, the size of one record the writer
    /// emits per voxel.
    /// </summary>
    public static int Size = 8;                         //存储空间大小=8字节
    public static Vector3 CenterOffset = Vector3.zero;  //中心化偏移

    public string Flag
    {
        get
        {
            // Gives a key such as "3,0,7"; neighbour keys use the same format, so string lookups
            // match.
            return X + "," + Y + "," + Z;
        }
    }

    protected string NearFlag(int x, int y, int z)
    {
        // The sums are ints, so X 0 with x -1 gives "-1" and X 255 with +1 gives "256", keys that
        // no byte coordinate can produce.
        return (X + x) + "," + (Y + y) + "," + (Z + z);
    }


    public virtual void SetParentWithPos(Transform parent)
    {
        transform.SetParent(parent);
        SetPos();
    }

    public virtual void SetParentWithLocalPos(Transform parent)
    {
        transform.SetParent(parent);
        SetLocalPos();
        transform.localRotation = Quaternion.identity;
    }

    public void SetParent(Transform parent, Vector3 localPos)
    {
        transform.SetParent(parent);
        transform.localPosition = localPos;
        transform.localRotation = Quaternion.identity;
    }

    public void SetPos()
    {
        // X 10 with a CenterOffset.x of 4.5 places the voxel at 5.5.
        float xx = X - CenterOffset.x;
        float yy = Y - CenterOffset.y;
        float zz = Z - CenterOffset.z;
        transform.position = new Vector3(xx, yy, zz);
    }

    public void SetLocalPos()
    {
        float xx = X - CenterOffset.x;
        float yy = Y - CenterOffset.y;
        float zz = Z - CenterOffset.z;
        transform.localPosition = new Vector3(xx, yy, zz);
    }

    /// <summary>
    /// Sets the voxel file data.
    /// </summary>
    /// <param name="Voxeldata">Voxeldata.</param>
    /// <param name="start">Start.</param>
    protected void SetXYZIData(byte[] Voxeldata, int start)
    {
        rvs = null;
        X = Voxeldata[start];
        // The bytes at +1 and +2 are taken in swapped order into Z and Y, and VoxelBytes writes
        // them back the same way.
        Y = Voxeldata[start + 2];
        Z = Voxeldata[start + 1];
        I = Voxeldata[start + 3];
    }



    public string[] RoundVoxel
    {
        get
        {
            if (rvs == null)
            {
                rvs = new string[6];
                int i = 0;
                rvs[i++] = NearFlag(1, 0, 0);
                rvs[i++] = NearFlag(-1, 0, 0);
                rvs[i++] = NearFlag(0, 1, 0);
                rvs[i++] = NearFlag(0, -1, 0);
                rvs[i++] = NearFlag(0, 0, 1);
                rvs[i++] = NearFlag(0, 0, -1);
            }
            return rvs;
        }
    }


    public byte[] VoxelBytes()
    {
        return new byte[] { X, Z, Y, I };
    }

    protected byte BoolToByte(bool b)
    {
        return (byte)(b ? 1 : 0);
    }

    protected bool ByteToBool(byte b)
    {
        return b > 0;
    }

    /// <summary>
    /// Sets the active.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public virtual void SetActive(bool state)
    {
        if (gameObject.activeSelf != state)
        {
            gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public void Destroy()
    {
        // DestroyImmediate removes the object at once rather than at the end of the frame.
        DestroyImmediate(gameObject);
    }
}
