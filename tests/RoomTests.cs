/*
 * Starts a full room and drives it with simulated taps, holds, drags and pinches, checking
 * painting, vibration, camera turns, pan, zoom, review modes and Peer2Voxel. Pitch is on the
 * model's parent, while yaw and pan are on the model's first child, dummy. At and On turn a voxel
 * index into the voxel and its current screen point. Each test gets its own room, which Dispose
 * destroys.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;

/// <summary>
/// The room started as the engine starts it, on a row of four voxels: red, white, red, red.
/// </summary>
public class RoomTests : System.IDisposable
{
    readonly SceneRoot root;
    readonly VoxelModelCOM model;
    readonly VoxelOperateCOM operate;
    readonly Transform dummy;

    public RoomTests()
    {
        // Voxels sit at x 0 to 3 with file colours 1, 2, 1, 1; the first colour seen becomes slot
        // 0.
        var vox = WriteVox(Path.Combine(TempDir(), "row.vox"), new byte[] { 0, 0, 0, 1, 1, 0, 0, 2, 2, 0, 0, 1, 3, 0, 0, 1 });
        root = StartRoom(Convert(vox));
        model = root.Model;
        operate = model.GetComponent<VoxelOperateCOM>();
        dummy = model.transform.GetChild(0);
    }

    public void Dispose()
    {
        Object.DestroyImmediate(root.gameObject);
    }

    Voxel At(int x)
    {
        return model.AllVoxels[x];
    }

    Vector2 On(int x)
    {
        return ScreenOf(At(x).transform.position);
    }

    [Fact]
    public void TapsAndStrokesPaintTheSelectedColourUntilTheModelIsDone()
    {
        int vibrations = Handheld.VibrateCount;
        // With slot 0 selected, tapping the white voxel does nothing. Tapping a red one paints it
        // and starts its particle child, without vibrating.
        Tap(On(1));
        Assert.False(At(1).Painted);
        Tap(On(0));
        Assert.True(At(0).Painted);
        Assert.True(At(0).transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(vibrations, Handheld.VibrateCount);

        // Hold still on a voxel, then drag across the others.
        Touches(Finger(0, TouchPhase.Began, On(2)));
        // Fourteen still frames on voxel 2 paint it before the finger moves.
        for (int i = 0; i < 14; i++)
        {
            Touches(Finger(0, TouchPhase.Stationary, On(2)));
        }
        Assert.True(At(2).Painted);
        Touches(Finger(0, TouchPhase.Moved, On(1), On(1) - On(2)));
        Touches(Finger(0, TouchPhase.Moved, On(3), On(3) - On(1)));
        Touches(Finger(0, TouchPhase.Ended, On(3)));
        // The stroke crosses white voxel 1 without painting it and paints voxel 3. With every red
        // voxel done, selection is slot 1 and one vibration has been counted.
        Assert.False(At(1).Painted);
        Assert.True(At(3).Painted);
        Assert.Equal(vibrations + 1, Handheld.VibrateCount);
        Assert.Equal(1, model.Selected);

        // The dummy is moved off centre first, so the check below shows that completion returns it
        // to the origin.
        dummy.position = new Vector3(0f, 1f, 0f);
        Tap(On(1));
        Frames(30);
        Assert.True(model.PaintComplete);
        Near(Vector3.zero, dummy.position);
        Assert.True(root.RoomUI.Effect.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void OneFingerTurnsTwoFingersPanAndPinch()
    {
        var pitch = model.transform.parent;
        Drag(new Vector2(0f, 1000f));
        // Pitch reaches 85° after 1000 px up and 295° after 2000 px down; 295° is how eulerAngles
        // reports −65°.
        Assert.Equal(85f, pitch.eulerAngles.x, 3);
        Drag(new Vector2(0f, -2000f));
        Assert.Equal(295f, pitch.eulerAngles.x, 3);
        Drag(new Vector2(-600f, 0f));
        Assert.Equal(120f, dummy.localEulerAngles.y, 3);

        var a = new Vector2(300f, 600f);
        var b = new Vector2(400f, 600f);
        var pan = new Vector2(50f, 0f);
        Touches(Finger(0, TouchPhase.Began, a), Finger(1, TouchPhase.Began, b));
        Touches(Finger(0, TouchPhase.Moved, a + pan, pan), Finger(1, TouchPhase.Moved, b + pan, pan));
        Frames(30);
        // A 50 px two-finger pan moves the dummy 1.5 units along x.
        Near(new Vector3(1.5f, 0f, 0f), dummy.position);

        var spread = new Vector2(2500f, 0f);
        Touches(Finger(0, TouchPhase.Stationary, a), Finger(1, TouchPhase.Stationary, b));
        Touches(Finger(0, TouchPhase.Moved, a - spread, -1f * spread), Finger(1, TouchPhase.Moved, b + spread, spread));
        Frames(150);
        // Spreading the fingers scales the model to 8, and the default material's _MaskWeight
        // follows the scale. Pinching halfway back returns the scale to 1.
        Near(8f * Vector3.one, model.transform.localScale);
        Assert.Equal(8f, model.voxelMates[0].DefaultMate.GetFloat("_MaskWeight"), 3);
        Touches(Finger(0, TouchPhase.Stationary, a - spread), Finger(1, TouchPhase.Stationary, b + spread));
        Touches(Finger(0, TouchPhase.Moved, a - 0.5f * spread, 0.5f * spread), Finger(1, TouchPhase.Moved, b + 0.5f * spread, -0.5f * spread));
        Frames(150);
        Near(Vector3.one, model.transform.localScale);

        operate.SetDefaultTrans(false);
        Near(Vector3.zero, dummy.position);
        Near(Vector3.zero, pitch.eulerAngles);
    }

    void Drag(Vector2 delta)
    {
        var from = new Vector2(100f, 100f);
        Touches(Finger(0, TouchPhase.Began, from));
        Touches(Finger(0, TouchPhase.Moved, from + delta, delta));
        Touches(Finger(0, TouchPhase.Ended, from + delta));
        Frames(30);
    }

    [Fact]
    public void VideoReviewSwingsUntilStoppedAndPictureReviewBlocksPainting()
    {
        var button = root.RoomUI.ReviewBtn;
        // Video review locks operation, swings the model and fills the progress bar, and taps
        // don't paint while it runs.
        operate.StartReview(ReviewType.Video);
        Frames(120);
        Assert.True(operate.OperatLock);
        Assert.True(operate.IsRotating);
        Assert.InRange(dummy.localEulerAngles.y, 270f, 359f);
        Assert.True(root.RoomUI.Progress.fillAmount > 0f);
        Tap(On(0));
        Assert.False(At(0).Painted);

        // After StopRotateCall and 600 frames, the lock and rotation have ended, the button shows
        // "Review" again and progress is back at zero.
        operate.StopRotateCall();
        Frames(600);
        Assert.False(operate.OperatLock);
        Assert.False(operate.IsRotating);
        Assert.True(button.gameObject.activeSelf);
        Assert.Equal("Review", button.text);
        Assert.Equal(0f, root.RoomUI.Progress.fillAmount);

        operate.StartReview(ReviewType.Picture);
        Tap(On(0));
        Assert.False(At(0).Painted);
        operate.StopReview();
        Tap(On(0));
        Assert.True(At(0).Painted);
    }

    [Fact]
    public void Peer2VoxelMarksTheVoxelAndTurnsItToTheCamera()
    {
        // Peer2Voxel tints the voxel's own material red and turns the model until the voxel sits
        // at (0, 0, −1.5).
        operate.Peer2Voxel(At(3));
        Frames(30);
        Assert.Equal(Color.red, At(3).Render.material.color);
        Near(new Vector3(0f, 0f, -1.5f), At(3).transform.position);

        // Looking down, a voxel above the centre is turned down onto the camera's line, not over the top.
        var pitch = model.transform.parent;
        Drag(new Vector2(0f, -40f));
        dummy.position = new Vector3(0f, 1f, 0f);
        operate.Peer2Voxel(At(3));
        Frames(30);
        Assert.InRange(pitch.eulerAngles.x, 295f, 336f);
        Assert.Equal(0f, At(3).transform.position.y, 3);
    }
}
