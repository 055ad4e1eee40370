/*
 * Drives the ship from a NavMeshAgent without letting the agent move it. Each Update reads the
 * agent's desired velocity and path, turns them into steering and throttle inputs for the base
 * Ship, and resets the agent's local transform. Less than full throttle switches to a low torque
 * multiplier.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;
using UnityEngine.AI;

public class EnemyShip : CharacterShip
{

    public NavMeshAgent Navigator; //ships pathfinder

    Vector3 up;
    Vector3 forward;

    Vector3 translateVector;
    Vector3 rotateVector;
    Vector3 targetPosition;
    Vector3 targetRotation;


    Vector3 currentVelocity;

    float torqueMultiplierDefault;

    [Header("Input debug")]
    public bool showDebug = false; //Show debug in inspector
    public bool ReverseThrottle = false; //Reverse AI movement
    public bool ReverseSteering = false; //Revereses AI turing


    private const float SMOOTH_SHIP_SPEED = 30f; //Smoothing movent speed
    private const float SMOOTH_ROTATION_SPEED = 5f;

    public bool debug = false;
    float torqueMultiplierTurnAround = 0.2f;

    [Header("Sharp Turn Brake")]
    public bool CanBrakeSharpTurns = true;       // If true, it can brake sharp at turnings
    public float SharpTurnBrake = 15f;           // How much the ship brakes at turns, the higher the value, the more will brake
    float aiSteerMultiplier = 1.5f;

    protected override void OnEnable()
    {
        base.OnEnable();

        up = Vector3.up;
        forward = Vector3.forward;
        translateVector = forward;
        rotateVector = up;
    }

    protected override void Awake()
    {
        // The inspector torque value is stored before base Awake, so that CalculateInputs can
        // restore it at full throttle.
        torqueMultiplierDefault = torqueMultiplier;

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        Navigator.speed = Speed;

        //Setup
        targetPosition = _transform.position;
        targetRotation = _transform.eulerAngles;
    }

    protected override void Update()
    {
        base.Update();

        //Input
        CalculateInputs();

        // The agent's transform is snapped back to its parent's origin every frame, so steering,
        // not the agent, moves the ship.
        Navigator.transform.localPosition = Vector3.zero;
        Navigator.transform.localEulerAngles = Vector3.zero;
    }

    protected virtual void CalculateInputs()
    {
        Vector3 agentVelocity = Navigator.desiredVelocity;
        

        if (showDebug)
        {
            //debug drawing
            Vector3 shipBow;
            shipBow = new Vector3(_transform.position.x, _transform.position.y + 2f, _transform.position.z);
            Debug.DrawRay(shipBow, Vector3.Normalize(agentVelocity) * 2);
        }
        

        Vector3 _desiredDir = Vector3.Normalize(agentVelocity);

        

        Vector3 destinationVector = new Vector3(0f, 0f, 0f);
        bool retrieve = false;
		// Takes the first intermediate path corner that lies more than about 3.16 units away
		// (squared distance 10). The final corner is never checked, and the agent's destination is
		// used when no corner qualifies.
		for (int i = 1; i + 1 < Navigator.path.corners.Length; i++)
		{
			if (Vector3.SqrMagnitude(Navigator.path.corners[i] - _transform.position) > 10f)
			{
				destinationVector = Navigator.path.corners[i];
                retrieve = true;
				break;
			}
		}
        if (retrieve == false)
        {
            destinationVector = Navigator.destination;
        }

		destinationVector = (destinationVector - _transform.position).normalized;
		
        float dotFowardDir = Vector3.Dot(destinationVector, _transform.forward);
        float dotRightDir = Vector3.Dot(destinationVector, _transform.right);


        // A target behind the ship gets full steering toward its side. Otherwise, steering follows
        // the sideways part of the agent's desired direction, and the result is then scaled by
        // 1.5.
        if (dotFowardDir < 0f)
        {
            steerInput = 1f * Mathf.Sign(dotRightDir);
        }
        else
        {
            steerInput = Vector3.Dot(_desiredDir, _transform.right);
        }
        steerInput *= ReverseSteering ? -1 : 1;

        steerInput *= aiSteerMultiplier;


        // Without desired velocity the ship stops. Otherwise throttle is the forward dot product
        // plus 0.5, clamped to 0.35..1: a target straight ahead gives 1, a target to the side 0.5,
        // and one behind 0.35. Any throttle below 1 selects the 0.2 turn-around torque.
        if (agentVelocity.sqrMagnitude == 0)
        {
            throttleInput = 0;
        }
        else
        {
            //clamp in between 0 and 1
            throttleInput = Mathf.Clamp(dotFowardDir + 0.5f, 0.35f, 1f);
        }

        //Multiply with Torque so the ship can turn better
        torqueMultiplier = throttleInput < 1 ? torqueMultiplierTurnAround : torqueMultiplierDefault;
    }
}
