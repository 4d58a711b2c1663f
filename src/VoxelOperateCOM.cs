/*
 * Turns touch gestures into painting, turning, panning and zooming of a voxel model, and plays a
 * preview swing during review. With one finger, a quick tap paints at once, a hold or slow drag
 * over a voxel paints after a short delay, and a fast drag turns the model. With two fingers,
 * moving the same way pans, while other moves pinch-scale. Turning tilts the parent around x and
 * spins the first child around y, and panning moves that child; these go through DOTween tweens
 * toward accumulated targets, while scale lerps in a coroutine. Lock flags set by Init and the
 * review methods decide whether Update handles touches at all.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using UnityEngine.Events;

public class VoxelOperateCOM : MonoBehaviour {
    private Ray _ray = new Ray();
    private RaycastHit _hit = new RaycastHit();

    /// <summary>
    /// Start sets _operat to the parent, which is tweened for pitch, and _dummy to the first child,
    /// which is moved for panning and turned for yaw.
    /// </summary>
    public Transform _operat;
    public Transform _dummy;

    /// <summary>
    /// Distance in pixels between the two touches when last measured. Pinch scaling uses the change
    /// from this value.
    /// </summary>
    private float touchDis = 0f;
    private readonly float scaleMin = 1f;
    private readonly float scaleMax = 8f;
    /// <summary>
    /// 0.003 scale units per pixel, so fingers spreading 100 pixels further apart add 0.3 to the
    /// scale.
    /// </summary>
    private readonly float scaleRatio = 0.03f * 0.1f;

    /// <summary>
    /// Hold time for one finger. Each accruing call adds 1.5 × deltaTime, so about 0.2 seconds of
    /// frames reach batTime (0.3) and painting begins.
    /// </summary>
    private float batDelta = 0f;
    private readonly float moveRatio = 3f * 0.01f;
    /// <summary>
    /// Pitch limits in degrees for _operat. They are applied after TransEuler turns angles above
    /// 270 into negatives.
    /// </summary>
    private readonly float limitDown = -65f;
    private readonly float limitUp = 85f;
    private readonly float batTime = 0.3f;
    private float tapTime = 0;
    private VoxelModelCOM modelCOM;

    private Vector3 targetMove = Vector3.zero;
    private Vector3 targetScale = Vector3.one;
    private Vector3 tVerAng = Vector3.zero;
    private Vector3 scale = new Vector3();
    /// <summary>
    /// When true, the next hold or drag paint vibrates. It is set at release and when a second
    /// finger lands, and cleared after one paint, so each stroke vibrates once.
    /// </summary>
    private bool vibrate = false;

    private Coroutine _corRotate;

    /// <summary>
    /// TouchLock skips all touch handling, OperatLock marks review mode where a touch can only stop
    /// a running preview, and RaycastLock blocks painting.
    /// </summary>
    public bool TouchLock = false;
    public bool OperatLock = false;
    public bool RaycastLock = false;
    public bool IsRotate = false;
    public bool IsVideo = false;
    public bool IsRotating = false;

    private void Start() {
        _operat = transform.parent;
        _dummy = transform.GetChild(0);
        modelCOM = GetComponent<VoxelModelCOM>();
    }

    private void Update() {
        if (OperatLock) {
            // During review, any touch on a non-video preview that is swinging stops it and gives
            // control back.
            if (!IsVideo && Input.touches.Length > 0 && IsRotating) {
                StopPreviewRotate();
                OperatLock = false;
            }
        } else {
            // Touches are ignored when the first finger is over a UI element.
            if (!TouchLock &&
                Input.touches.Length > 0 &&
                !EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId)) {
                TouchTransform();
            }
        }
    }

    public void TouchTransform() {
        if (Input.touches.Length == 1) {
            if (Input.touches[0].phase == TouchPhase.Began) {
                tapTime = Time.realtimeSinceStartup;
            } else if (Input.touches[0].phase == TouchPhase.Stationary) {
                BatRayCastPoint();
            } else if (Input.touches[0].phase == TouchPhase.Moved) {
                // Once the hold time is reached, a drag paints each voxel under the finger instead
                // of turning the model.
                if (!IsRotate && batDelta >= batTime) {
                    RayCastPoint(Input.touches[0].position, vibrate);
                    vibrate = false;
                } else if (!IsRotate && !IsTouchRotate(Input.touches)) {
                    BatRayCastPoint();
                } else {
                    // Setting IsRotate sends every later Moved frame here and blocks hold painting
                    // until the finger lifts.
                    IsRotate = true;
                    batDelta = 0f;
                    TouchRotate(Input.touches);
                }
            } else if (Input.touches[0].phase == TouchPhase.Ended) {
                // A release within 0.15 seconds of touch start without turning counts as a tap and
                // paints at the release point without vibration.
                if (Time.realtimeSinceStartup - tapTime < 0.15 && !IsRotate) {
                    RayCastPoint(Input.touches[0].position, false);
                }
                vibrate = true;
                tapTime = batDelta = 0f;
                IsRotate = false;
                modelCOM.AdQuest = true;
            }
        } else if (Input.touches.Length == 2) {
            // A second finger cancels any hold in progress and rearms vibration for the next
            // stroke.
            if (batDelta != 0f) {
                batDelta = 0f;
                vibrate = true;
            }

            // Both fingers lifted together end a turn begun with one finger.
            if (AllTouchPhase(TouchPhase.Ended)) {
                IsRotate = false;
            }

            // The reference distance resets whenever a finger lands or rests, so scaling counts
            // only movement since then.
            if (AnyTouchPhase(TouchPhase.Began) || AnyTouchPhase(TouchPhase.Stationary)) {
                touchDis = TwoTouchDistance(Input.touches);
            }

            // Fingers moving within 90 degrees of each other pan, and opposing directions pinch. A
            // resting finger has a zero delta, so the dot product is 0 and the gesture pans.
            if (AnyTouchPhase(TouchPhase.Moved)) {
                if (IsTouchMove(Input.touches)) {
                    TouchMove(Input.touches);
                } else {
                    TouchScale(Input.touches);
                }
            }
        }
    }

    private void BatDeltaTime() {
        batDelta += Time.deltaTime * 1.5f;
    }

    private bool AllTouchPhase(TouchPhase phase) {
        for (int i = 0; i < Input.touches.Length; i++) {
            if (Input.touches[i].phase != phase) {
                return false;
            }
        }
        return true;
    }

    private bool AnyTouchPhase(TouchPhase phase) {
        for (int i = 0; i < Input.touches.Length; i++) {
            if (Input.touches[i].phase == phase) {
                return true;
            }
        }
        return false;
    }

    public void TouchMove(Touch[] touches) {
        // The first finger's screen delta, times 0.03 and RatioR, is added to targetMove in world
        // units, and the dummy tweens toward the total.
        Vector3 v3 = touches[0].deltaPosition * moveRatio * RatioR();
        targetMove += v3;
        MoveDummy(targetMove);
    }

    private void MoveDummy(Vector3 pos, float t = 0.3f, UnityAction call = null, Ease ease = Ease.InOutQuad) {
        _dummy.DOMove(pos, t).SetEase(ease).OnComplete(() => { call?.Invoke(); });
    }

    /// <summary>
    /// Maps Unity's 0 to 360 angle to a signed one so clamping works: 300 becomes -60, while 80
    /// stays 80.
    /// </summary>
    public float TransEuler(float euler) {
        if (euler > 270f) {
            return euler - 360;
        } else {
            return euler;
        }
    }

    /// <summary>
    /// Damping factor 1 - ((scale - 1) / 8)² clamped to 0 to 1. Scale 1 gives 1, scale 5 gives 0.75
    /// and scale 8 gives about 0.23.
    /// </summary>
    private float RatioR() {
        return 1f - Mathf.Clamp01(Mathf.Pow((transform.localScale.x - 1f) * 0.125f, 2f));
    }

    public void TouchRotate(Touch[] touches) {
        float rr = RatioR();
        Vector2 normalVec2 = touches[0].deltaPosition.normalized;
        Vector2 delta = touches[0].deltaPosition;
        Vector3 rotV3 = _operat.eulerAngles;
        // Pitch reads _operat's current angle and adds the vertical delta, weighted by how
        // vertical the drag is. Yaw accumulates in tVerAng. For example, a (10, 0) drag at scale 1
        // changes only yaw, by -2 degrees.
        float tx = TransEuler(rotV3.x) + delta.y * Mathf.Abs(normalVec2.y) * rr * 0.6f;

        rotV3.x = Mathf.Clamp(tx, limitDown, limitUp);
        RotateOperate(rotV3);
        tVerAng.y += -delta.x * Mathf.Abs(normalVec2.x) * rr * 0.2f;
        RotateDummyLocal(tVerAng);
    }

    /// <summary>
    /// Adds x degrees to _operat's pitch, wrapping and clamping as TouchRotate does.
    /// </summary>
    private void RotateY(float x) {
        Vector3 axis = _operat.eulerAngles;
        axis.x = Mathf.Clamp(TransEuler((axis.x + x) % 360f), limitDown, limitUp);
        RotateOperate(axis);
    }

    private void RotateOperate(Vector3 angle, float t = 0.3f, UnityAction call = null, Ease ease = Ease.InOutQuad) {
        _operat.DORotateQuaternion(Quaternion.Euler(angle), t).SetEase(ease).SetRecyclable(true)
            .OnComplete(() => { call?.Invoke(); });
    }

    private void RotateDummyLocal(Vector3 angle, float t = 0.3f, UnityAction call = null, Ease ease = Ease.InOutQuad) {
        _dummy.DOLocalRotateQuaternion(Quaternion.Euler(angle), t).SetEase(ease).SetRecyclable(true)
            .OnComplete(() => { call?.Invoke(); });
    }

    public void TouchScale(Touch[] touches) {
        float dis = TwoTouchDistance(touches);
        // New scale = distance change × 0.003 + target. A target of 2 with fingers spreading from
        // 200 to 300 pixels gives 2.3. Values at or below 0.2 are ignored, and larger ones are
        // clamped to 1 to 8 on all axes.
        float x = (dis - touchDis) * scaleRatio + targetScale.x;

        if (x > 0.2f) {
            scale.x = x;
            ClampV3(ref scale, scaleMin, scaleMax);
            targetScale = scale;
            touchDis = dis;
            StartCorScale(0.5f);
        }
    }
    
    private Coroutine scaleCor = null;
    /// <summary>
    /// sflag allows one scale coroutine at a time. While it runs, new values only update
    /// targetScale, which its loop reads each frame.
    /// </summary>
    private void StartCorScale(float speed = 0.5f, UnityAction call = null) {
        if (sflag) {
            sflag = false;
            StopCor(scaleCor);
            scaleCor = StartCoroutine(CorScale(speed, call));
        }
    }

    private bool sflag = true;

    /// <summary>
    /// The lerp factor grows over time, so steps speed up. At speed 0.5 the factor reaches 1 after
    /// 2 seconds, localScale then equals targetScale and the loop ends.
    /// </summary>
    private IEnumerator CorScale(float speed, UnityAction call) {
        float time = 0f;
        while (transform.localScale != targetScale) {
            time += Time.deltaTime * speed;
            transform.localScale = Vector3.Lerp(transform.localScale, targetScale, time);
            modelCOM.UpdateMaskWeight();
            yield return null;
        }
        sflag = true;
        call?.Invoke();
    }

    private void ClampV3(ref Vector3 v3, float min, float max) {
        // Clamps x to the range min to max and copies it to y and z, so 9 becomes (8, 8, 8) and
        // 0.5 becomes (1, 1, 1).
        v3.x = v3.y = v3.z = (v3.x >= min) && (v3.x <= max) ? v3.x : v3.x < min ? min : max;
    }

    private float TwoTouchDistance(Touch[] touches) {
        return Vector2.Distance(touches[0].position, touches[1].position);
    }

    /// <summary>
    /// 缩放
    /// </summary>
    /// <param name="touches"></param>
    /// <returns></returns>
    private bool IsTouchScale(Touch[] touches) {
        return Vector2.Dot(touches[0].deltaPosition.normalized, touches[1].deltaPosition.normalized) < 0f;
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="touches"></param>
    /// <returns></returns>
    private bool IsTouchMove(Touch[] touches) {
        return Vector2.Dot(touches[0].deltaPosition.normalized, touches[1].deltaPosition.normalized) >= 0f;
    }


    private bool IsTouchRotate(Touch[] touches) {
        return (touches[0].deltaPosition * 0.1f).magnitude >= 0.65f;
    }

    /// <summary>
    /// Returns the Voxel hit by a ray from the main camera through the screen point within 1000
    /// units. It returns null when nothing is hit or the object isn't tagged "Voxel".
    /// </summary>
    public Voxel PointValid(Vector2 pos) {
        Voxel _vox = null;

        _ray = SceneRoot.Instance.CameraMgr.MainCamera.ScreenPointToRay(pos);
        if (Physics.Raycast(_ray, out _hit, 1000f)) {
            if (_hit.transform.tag == "Voxel") {
                _vox = _hit.transform.GetComponent<Voxel>();
            }
        }

        return _vox;
    }

    public void CastTouch(Voxel vox, bool vibrate) {
        // Vibration and completion checks run only when Paint returns true.
        if (modelCOM.Paint(vox)) {
            Vibrate(vibrate);
            PaintCheck();
        }
    }

    private void BatRayCastPoint() {
        if (RaycastLock) {
            return;
        }
        // Hold time accrues only while the finger is over a voxel and not turning. Once batDelta
        // reaches batTime, each call paints the voxel underneath.
        var _vox = PointValid(Input.touches[0].position);
        if (_vox != null && !IsRotate) {
            if (batDelta >= batTime) {
                CastTouch(_vox, vibrate);
                vibrate = false;
            } else {
                BatDeltaTime();
            }
        }
    }

    public void RayCastPoint(Vector2 pos, bool vibrate) {
        if (RaycastLock) {
            return;
        }
        var _vox = PointValid(pos);
        if (_vox != null) {
            CastTouch(_vox, vibrate);
        }
    }

    private void PaintCheck() {
        // When the model reports complete, the view eases back to default and the room effect
        // plays. The validity checks run either way.
        if (modelCOM.PaintComplete) {
            LerpDefault(2f);
            SceneRoot.Instance.RoomUI.Effect.Play(0f);
        }
        modelCOM.CheckValidPaint();
        modelCOM.PretendPaintedComplete();
    }

    private void Vibrate(bool state) {
        if (state) {
            UnityAPI.Vibrate(50);
        }
    }

    //////////////////////////////Animetion//////////////////////////////

    private void RecordTransform() {
        // Copies the current scale, dummy angles and dummy position into the targets, so later
        // gestures continue from them.
        targetScale = transform.localScale;
        tVerAng = _dummy.localEulerAngles;
        targetMove = _dummy.position;
    }

    private void LerpDefault(float s = 2f, float r = 0.3f, UnityAction call = null) {
        // Stopping all coroutines also ends any preview swing. call is passed to the scale
        // coroutine and all three tweens, so it runs once for each that completes.
        StopAllCor();
        targetScale = Vector3.one;
        tVerAng = targetMove = Vector3.zero;

        StartCorScale(s, call);
        MoveDummy(targetMove, r, call);
        RotateOperate(Vector3.zero, r, call);
        RotateDummyLocal(tVerAng, r, call);
    }

    private void StartPreviewRotate() {
        OperatLock = true;
        _corRotate = StartCoroutine(AsyncRotate());
    }
    bool reviewState = false;
    public void StopPreviewRotate() {        
        IsRotating = reviewState = false;
        if (_corRotate != null) {
            StopCoroutine(_corRotate);
            _corRotate = null;
        }
    }


    /// <summary>
    /// After 0.2 seconds, t rises at 0.2 per second, swinging the dummy to -90 degrees of yaw in 5
    /// seconds, then back over the next 5. It then stays at 0 until reviewState becomes true, and
    /// the call at the end finishes the review.
    /// </summary>
    private IEnumerator AsyncRotate() {
        yield return new WaitForSeconds(0.2f);
        IsRotating = true;

        Vector3 start = Vector3.zero;
        Vector3 target = new Vector3(0f, -90f, 0f);
        int sign = 1;
        float t = 0f;
        progress = 0f;
        do {
            t = Mathf.Clamp01(t + sign * Time.deltaTime * 0.2f);
            ShowProgress();
            _dummy.localEulerAngles = Vector3.Lerp(start, target, t);
            if (t >= 1f) {
                sign = -1;
            }
            yield return null;
        } while (!reviewState || t > 0f);

        yield return new WaitForSeconds(0.1f);
        IsRotating = false;
        StopRotateCall();
    }
    float progress;

    private void ShowProgress() {
        if (!VoxelModelCOM.IsProgress) {
            // Progress grows by 0.1 per second, reaching 1 over the 10-second swing, unless
            // VoxelModelCOM.IsProgress is set.
            progress += Time.deltaTime * 0.1f;
            SceneRoot.Instance.RoomUI.SetAnimProgress(progress);
        }
    }

    /// <summary>
    /// The first call only sets reviewState, which lets AsyncRotate exit once t is back at 0. A
    /// call made while reviewState is set clears the locks, stops the shot and resets the review
    /// UI.
    /// </summary>
    public void StopRotateCall() {
        if (reviewState) {
            OperatLock = false;
            reviewState = false;
            IsRotating = false;
            SceneRoot.Instance.StopShot();
            SceneRoot.Instance.RoomUI.ReviewBtnShow();
            SceneRoot.Instance.RoomUI.SetAnimProgress(0f);
        } else {
            reviewState = true;
        }
    }

    private void StopCor(Coroutine cor) {
        if (cor != null) {
            StopCoroutine(cor);
        }
        cor = null;
    }

    private void StopAllCor() {
        StopAllCoroutines();
        StopCor(scaleCor);
        // Resetting sflag lets StartCorScale start again after its coroutine was stopped before it
        // finished.
        sflag = true;
    }

    public void SetDefaultTrans(bool animat = true, float s = 2f, float r = 0.3f, UnityAction call = null) {
        if (animat) {
            LerpDefault(s, r, call);
        } else {
            DefaultTransform();
        }
        // Runs once immediately in both cases. When animated, the scale coroutine also calls it
        // each frame.
        modelCOM.UpdateMaskWeight();
    }

    private void DefaultTransform() {
        StopAllCor();
        // Clearing reviewState means a later AsyncRotate waits for a fresh StopRotateCall.
        reviewState = false;
        _dummy.localPosition = Vector3.zero;
        _dummy.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        _operat.eulerAngles = Vector3.zero;
        targetScale = Vector3.one;
        tVerAng = targetMove = Vector3.zero;
    }

    private void ReviewTrans() {
        DefaultTransform();
        modelCOM.UpdateMaskWeight();
    }

    public void StartReview(ReviewType rt) {
        // IsVideo stops Update from letting a touch interrupt the video preview.
        IsVideo = rt == ReviewType.Video;
        RaycastLock = true;
        // Picture review only blocks painting and stops any preview. Other types snap the view to
        // default and start the preview swing with touches locked.
        if (rt == ReviewType.Picture) {
            OperatLock = false;
            StopPreviewRotate();
        } else {
            OperatLock = true;
            ReviewTrans();
            _corRotate = StartCoroutine(AsyncRotate());
        }
    }

    public void StopReview() {
        OperatLock = RaycastLock = false;
        StopPreviewRotate();
    }

    public void Init() {
        touchDis = 0f;
        TouchLock = RaycastLock = OperatLock = false;
        DefaultTransform();
    }

    public void Peer2Voxel(Voxel vox) {
        vox.SetDebug();
        // Computes the rotation from the pivot-to-voxel direction to the pivot-to-camera
        // direction. Its x part is added to the pitch and its y part to the dummy's yaw target.
        Vector3 targetFor = vox.transform.position - _operat.position;
        Vector3 curFor = SceneRoot.Instance.CameraMgr.MainCamera.transform.position - _operat.position;
        Vector3 eularCur = Quaternion.FromToRotation(targetFor, curFor).eulerAngles;
        RotateY(eularCur.x);
        tVerAng.y += eularCur.y;
        RotateDummyLocal(tVerAng);
    }


}
