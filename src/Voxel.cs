using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// A paintable voxel block with a material pair, a paint state, a spin animation, and pooling
/// support.
/// </summary>
public class Voxel : VoxBase
{
    int _num;
    public VoxelMaterial VoxMate;        //数据源
    public Color32 Color32 = Color.white;

    public bool Contain;

    /// <summary>
    /// 选中优化器
    /// 合法方块给1
    /// 当前方块未选中给0
    /// </summary>
    [HideInInspector]
    public bool Optimized = true;
    /// <summary>
    /// This is the remaining spin angle in degrees, counted down to 0 each frame in DeltaRotate.
    /// </summary>
    int _TarAngle;
    readonly int rMin = 5;
    readonly int rMax = 30;
    readonly int rlimit = 1800;
    readonly int rdelta = 180;

    /// <summary>
    /// 颜色索引值
    /// </summary>
    /// Color Index
    public int ColorNum
    {
        get
        {
            return _num;
        }
    }


    public Renderer Render
    {
        get
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }
            return _renderer;
        }
    }

    public bool Painted
    {
        get
        {
            return painted;
        }
        set
        {
            painted = value;
            if (painted)
            {
                Render.sharedMaterial = VoxMate.PaintMate;
            }
            else
            {
                Render.sharedMaterial = VoxMate.DefaultMate;
            }
        }
    }

    public int PaintIndex
    {
        get
        {
            return _paintIndex;
        }
        set
        {
            _paintIndex = value;
        }
    }

    /// <summary>
    /// 获取组件
    /// </summary>
    void Awake()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }
    }

    /// <summary>
    /// 旋转
    /// </summary>
    void Update()
    {
        DeltaRotate();
    }

    /// <summary>
    /// 增量旋转
    /// </summary>
    void DeltaRotate()
    {
        if (_TarAngle > 0)
        {
            // _TarAngle / 30 is integer division, so CeilToInt has no effect. The step is clamped
            // to 5–30 degrees, fast for large angles and at least 5 near the end. For example, 360
            // gives a step of 12.
            _TarAngle -= Mathf.Clamp(Mathf.CeilToInt(_TarAngle / 30), rMin, rMax);
            // This keeps the last step from overshooting below zero.
            _TarAngle = _TarAngle > 0 ? _TarAngle : 0;
            transform.localEulerAngles = new Vector3(_TarAngle, 0, 0);
        }
    }

    /// <summary>
    /// 设置激活方块增量值
    /// </summary>
    /// <param name="rt">If set to <c>true</c> rt.</param>
    public void SetDeltaRotate(bool rt = true)
    {
        if (rt)
        {
            // Each activation adds 180 degrees while the angle is at most 1800, so it tops out at
            // 1980.
            if (_TarAngle <= rlimit)
            {
                _TarAngle += rdelta;
            }
        }
        else
        {
            if (_TarAngle != 0)
            {
                _TarAngle = 0;
                // Stopping snaps the rotation back to zero at once, without finishing the spin.
                transform.localEulerAngles = Vector3.zero;
            }
        }

    }

    /// <summary>
    /// 载入数据
    /// </summary>
    /// <param name="Voxeldata">Voxeldata.</param>
    /// <param name="start">Start.</param>
    public void SetVoxFileData(byte[] Voxeldata, int start)
    {
        SetXYZIData(Voxeldata, start);
    }

    public void SetNemoFileData(byte[] Voxeldata, int start)
    {
        SetXYZIData(Voxeldata, start);
        // Reads the 4-byte paint index stored after XYZI; a negative value means the voxel is
        // unpainted.
        _paintIndex = BitConverter.ToInt32(Voxeldata, start + 4);
        painted = _paintIndex >= 0;
    }

    public void SetVoxelData(byte[] Voxeldata, int start, Color32 color)
    {
        SetVoxFileData(Voxeldata, start);
        Color32 = color;
        // Render.material creates a per-renderer material instance, unlike the sharedMaterial used
        // by Painted.
        Render.material.color = color;
    }

    /// <summary>
    /// Sets the voxel color data.
    /// </summary>
    /// <param name="Voxelcolordata">Voxelcolordata.</param>
    /// <param name="start">Start.</param>
    public void SetVoxelColorData(byte[] Voxelcolordata, int start)
    {
        SetNemoFileData(Voxelcolordata, start);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置索引值
    /// </summary>
    /// <param name="num">次序</param>
    /// <param name="voxMate">材质数据</param>
    /// Set Index
    public void SetRenderNum(int num, VoxelMaterial voxMate)
    {
        VoxMate = voxMate;
        // Reapplies the current paint state so the renderer takes the new material's default or
        // paint material.
        Painted = painted;      //重置上色列表
        _num = num;
    }

    /// <summary>
    /// 设置指定方块
    /// </summary>
    /// <returns><c>true</c>, if touch was set, <c>false</c> otherwise.</returns>
    /// <param name="paintNum">Paint number.</param>
    /// <param name="playPart">If set to <c>true</c> play.</param>
    public bool SetTouch(int paintNum, int paintindex, bool playPart)
    {
        if (paintNum == _num)
        {
            return SetTouch(paintindex, playPart);
        }
        return false;
    }

    /// <summary>
    /// Sets the touch, est caller num
    /// </summary>
    /// <returns><c>true</c>, if touch was set, <c>false</c> otherwise.</returns>
    /// <param name="playPart">If set to <c>true</c> play.</param>
    public bool SetTouch(int paintIndex, bool playPart)
    {
        // A painted voxel can never be repainted; it returns false, so the caller knows nothing
        // changed.
        if (Painted)                  //地图节点上色之后无法再上色，即便被绑定也没计算方式
        {
            return false;
        }
        Painted = true;
        PaintIndex = paintIndex;
        if (playPart)
        {
            ParticleMgr.Instance.NewParticle(this).Play();
        }
        return true;
    }

    /// <summary>
    /// 默认值
    /// </summary>
    public void SetDefault()
    {
        // PaintIndex must be reset along with Painted, since saving writes PaintIndex and loading
        // treats values of 0 or more as painted.
        PaintIndex = -1;
        Painted = false;
        SetDeltaRotate(false);
    }

    /// <summary>
    /// 重写SetActive，高亮及内容刷新重置
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public override void SetActive(bool state)
    {
        base.SetActive(state);
        if (!state)
        {
            SetDeltaRotate(false);
        }
    }

    /// <summary>
    /// 选中逻辑
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void Select(bool state = true)
    {
        if (Painted)
        {                //上色的物品无法高亮
            return;
        }
        // VoxMate must be set through SetRenderNum before selecting an unpainted voxel.
        VoxMate.Select(state);
    }

    /// <summary>
    /// Set Debug
    /// </summary>
    public void SetDebug()
    {
        Render.material.color = Color.red;
    }

    //回收
    public Voxel Recycle(Transform pooldummy)
    {
        // 在数据与内容未改变时
        // 回收无需改原有数据
        // 设定缓存上级
        transform.SetParent(pooldummy);
        // 设定缓存位置
        transform.localPosition = Vector3.zero;
        // The optimizer flag is reset so a reused voxel starts out as valid.
        Optimized = true;
        SetActive(false);
        return this;
    }
}
