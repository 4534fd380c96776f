/*
 * Dragging rotates this object about its y and z angles, and after release it keeps spinning on
 * momentum that slowly dies away. The timing uses unscaled real time from IgnoreTimeScale. OnDrag,
 * OnPress and OnClick are event messages; a click plays the taunt clip and then queues the idle
 * clip.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    private Transform MyTrans;
    private bool mPressed;
    private Vector2 mMomentum = Vector2.zero;
    private float mScroll;
    public Vector2 scale = Vector2.one;
    public float momentumAmount = 35f;
    public bool animate = true;
    public float TouchReaction;
    private IgnoreTimeScale ignoreTime;
    public string animationIdle;
    public string animationTaunt;
    private Animation anim;
    public Shader fallbackshader;
    public Shader defaultshader;
    private void Awake()
    {
        MyTrans = transform;
        // The component is added in Awake so that ignoreTime exists before OnDrag or Update reads
        // it.
        gameObject.AddComponent(typeof(IgnoreTimeScale));
        ignoreTime = GetComponent<IgnoreTimeScale>();
    }

    private void Start()
    {
        if (animate)
        {
            anim = GetComponent<Animation>();

            if (anim == null)
            {
                anim = GetComponentInChildren<Animation>();
            }
        }

        SkinnedMeshRenderer skinnedMesh = GetComponent<SkinnedMeshRenderer>();

        if (skinnedMesh == null)
        {
            skinnedMesh = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        // Changing sharedMaterial's shader affects every renderer that uses that material, not
        // just this one.
        if (skinnedMesh && (SystemInfo.deviceModel == "samsung GT-18190"))
        {
            skinnedMesh.sharedMaterial.shader = fallbackshader;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        // Drags are ignored when their squared length does not exceed TouchReaction. For example,
        // with TouchReaction 4, a delta of (1,1) has squared length 2 and is dropped.
        if (delta.sqrMagnitude > TouchReaction)
        {
            // The sign flips when the parent is mirrored on x, so the drag direction matches the
            // screen. With scale (1,1) and no mirror, a delta of (10,0) becomes (-10,0) and yaw
            // drops by 10.
            Vector2 realDelta = Vector2.Scale(delta, (MyTrans.parent.localScale.x < 0) ? scale : -scale);
            Vector3 toBe = new Vector3(MyTrans.eulerAngles.x, MyTrans.eulerAngles.y + realDelta.x, MyTrans.eulerAngles.z - realDelta.y);
            MyTrans.eulerAngles = toBe;
            // Momentum moves halfway toward the latest drag, scaled by real frame time and
            // momentumAmount.
            mMomentum = Vector2.Lerp(mMomentum, realDelta * (ignoreTime.realTimeDelta * momentumAmount), 0.5f);
        }
    }

    private void OnPress(bool isPressed)
    {
        mPressed = isPressed;

        if (isPressed)
        {
            // A new press clears momentum, so the object stops under the finger.
            mMomentum = Vector2.zero;
            mScroll = 0f;
        }
    }

    private void OnClick()
    {
        if ((animate == false) || (anim == null))
        {
            return;
        }

        anim.Play(animationTaunt);
        anim.PlayQueued(animationIdle);
    }

    private void Update()
    {
        // The real-time delta is refreshed every frame, even while pressed, so OnDrag's momentum
        // calculation uses a current value.
        float delta = ignoreTime.UpdateRealTimeDelta();

        if (mPressed)
        {
            mScroll = 0f;
        }
        else
        {
            mMomentum.x += scale.x * (mScroll * 20f);
            mMomentum.y += scale.y * (mScroll * 20f);
            mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

            // SpringDampen reduces mMomentum and returns this frame's rotation. Once the momentum
            // falls to 0.01 or below, spinning stops.
            if (mMomentum.magnitude > 0.01f)
            {
                Vector2 offset = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
                Vector3 toBe = new Vector3(MyTrans.eulerAngles.x, MyTrans.eulerAngles.y + offset.x, MyTrans.eulerAngles.z - offset.y);
                MyTrans.eulerAngles = toBe;
            }
            else
            {
                mScroll = 0f;
            }
        }
    }
}
