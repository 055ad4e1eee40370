using UnityEngine;

/// <summary>
/// Movement base of the ships. Each fixed step the ship turns by its steer input and sails ahead by
/// its throttle input at Speed, scaled by speedModifier (damage lowers it, down to a stop) and by
/// torqueMultiplier (a lower value gives a tighter turn).
/// </summary>
public class Ship : MonoBehaviour
{
    [Header("Ship Movement")]
    public float Speed = 10f;
    /// <summary>Degrees per second at full steer input.</summary>
    public float TurnSpeed = 30f;
    [SerializeField]
    protected float torqueMultiplier = 1f;

    protected float steerInput;
    protected float throttleInput;
    protected float speedModifier = 1f;

    protected Transform _transform;
    protected Rigidbody _rigidbody;

    protected virtual void Awake()
    {
        _transform = transform;
        _rigidbody = GetComponent<Rigidbody>();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
        _transform.Rotate(new Vector3(0f, steerInput * TurnSpeed * Time.deltaTime, 0f));
        Vector3 velocity = _transform.forward * (Speed * throttleInput * speedModifier * torqueMultiplier);
        if (_rigidbody != null)
            _rigidbody.velocity = velocity;
        else
            _transform.position += velocity * Time.deltaTime;
    }

    protected virtual void OnDestroy()
    {
    }
}
