/*
 * A projectile that steers toward target once Initialize has run. When it hits an object tagged
 * targetTag, it plays an effect through the EffectsController and is removed by the pool or by
 * Destroy. With eventTrigger set it never flies or removes itself; instead it takes its tag and
 * its target side from its root object. Disabling clears the target and the Initialized flag, so a
 * pooled missile needs Target and Initialize again.
 */
using UnityEngine;

public class HomingMissile : MonoBehaviour {
    public string targetTag;
    /// <summary>
    /// When set, Awake, OnEnable and Start skip their setup.
    /// </summary>
    public bool eventTrigger;
    public int FXIndex;
    public Transform fx;
    public AudioClip sfx;
    public Transform target;
    bool Initialized;
    public bool isSmooth;
    public bool lookTarget;
    public string HitTag;

    public float speed = 20.0f;
    public float seekPrecision = 1.3f;
    public float takeoffDelay = 0.1f;
    public float lifeTime = 1.5f;
    public float radius = 1.0f;
    public float noise;
    Transform tr;

    /// <summary>
    /// A value from -1 to 1 taken from the start time. It scales the early swerve in TakeOff, so
    /// missiles spawned at different times follow different arcs.
    /// </summary>
    float sideBias;
    bool takeOff;
    public Vector3 scale;
    Vector3 dir;
    float spawnTime;
    public GameObject trail;
    public ParticleSystem smoke;
    Transform fwd;
    /// <summary>
    /// Both hit handlers call this controller. It must be set through FXControl or, in eventTrigger
    /// mode, by Update before any hit happens.
    /// </summary>
    EffectsController control;

    public EffectsController FXControl{
        get {return control; }
        set{control = value; }
    }

    void Awake() {
        if (eventTrigger)
            return;

        tr = transform;
        scale = tr.localScale;
    }

    public Transform Target
    {
        set { this.target = value; }
    }

    void OnEnable() {
        if (eventTrigger)
            return;

        this.tr = gameObject.transform;

        this.dir = gameObject.transform.forward;
        this.spawnTime = Time.time;
    }

    void OnDisable()
    {
        Reset();
    }
    
    void Start()
    {
        if (eventTrigger)
            return;

        this.sideBias = Mathf.Sin(Time.time * 5.0f);
    }
    
    void DeActivate()
    {
        
    }
    
    void Reset()
    {
        target = null;
        Initialized = false;
    }

    public void Initialize() {
        if (smoke) {
            // Reattaches the smoke that OnTriggerEnter detaches on a hit.
            smoke.Clear(true);
            smoke.transform.parent = transform;
            smoke.transform.localPosition = Vector3.zero;
        }
        if (target != null && lookTarget) {
            transform.LookAt(target);
        }
        Initialized = true;
    }
    
    void TakeOff() {
        if (target) {
            Vector3 tp = target.position;
            // The aim point is one unit above the target plus a sideways sway between -noise/2 and
            // +noise/2.
            tp += Vector3.up + gameObject.transform.right * (Mathf.PingPong(Time.time, 1.0f) - 0.5f) * this.noise;
            Vector3 TargetVector = tp - this.tr.position;
            float distance = TargetVector.magnitude;
            TargetVector /= distance;
            // For the first 20% of lifeTime (0.3 s with the default 1.5) and while more than 3
            // units away, the heading is pushed along up × 0.5 × sideBias.
            if ((Time.time - this.spawnTime) < (this.lifeTime*0.2f) && distance > 3.0f)
                TargetVector += gameObject.transform.up * 0.5f * this.sideBias;
            // The heading turns only partly toward the aim each frame, so a higher seekPrecision
            // gives tighter homing.
            dir = Vector3.Slerp(dir, TargetVector, Time.deltaTime * seekPrecision);
            tr.rotation = Quaternion.LookRotation(dir);
            this.tr.position += dir * this.speed * Time.deltaTime;
        }
    }
    
    void Update() {
        // For example, a root tagged P1 with a HitTag of "Kick" makes this object "P1Kick" and
        // sets the target tag to P2.
        if (eventTrigger && transform.root.gameObject.tag != "Untagged") {
            string rootTag = transform.root.gameObject.tag;
            control = transform.root.gameObject.GetComponent<EffectsController>();
            gameObject.tag = rootTag + HitTag;
            if (rootTag == "P2") {
                targetTag = "P1";
            }
            else {
                targetTag = "P2";
            }
        }
        if (target != null && Initialized && !eventTrigger)
            TakeOff();
    }
    
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == targetTag) {
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;

            control.PlayEffect(FXIndex, pos);

            if (!eventTrigger) {
                if (Pool.Manager) {
                    Pool.Destroy(gameObject);
                }
                else {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == targetTag) {
            if (target) {
                control.PlayEffect(FXIndex, target.position);
            }
            // Receivers without a method named HitTag + "Reaction" are skipped.
            other.gameObject.SendMessage(HitTag + "Reaction", SendMessageOptions.DontRequireReceiver);

            if (smoke) {
                // Leaves the smoke in the scene after the missile is removed.
                smoke.transform.parent = null;
            }

            if (!eventTrigger) {
                if (Pool.Manager) {
                    Pool.Destroy(gameObject);
                }
                else {
                    Destroy(gameObject);
                }
            }
        }
    }
}
