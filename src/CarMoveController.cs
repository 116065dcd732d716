/*
 * Moves a car object along one of seven spline paths selected by activePath, each built in Awake
 * from an inspector point array into a CarPath. Every frame Update advances the active path by
 * speed times deltaTime, places and turns the car toward the returned waypoint, spins the wheels,
 * and then updates speed from the last acceleration zone entered plus any tap boost. When a path
 * returns null, the car snaps to an end point, sets GameController's gameState, may start a Rotate
 * coroutine tracked in lastRoutine, and sets activePath back to None. The Lap setter ends the race
 * once lapsToMake laps are counted.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

public class CarMoveController : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by Instance; Unity's bool conversion makes a destroyed component count as
    /// missing, so it is looked up again.
    /// </summary>
    private static CarMoveController _instance;

    public static CarMoveController Instance {
        get {
            if (!_instance)
                _instance = FindObjectOfType<CarMoveController>();

            return _instance;
        }
    }

    public BezierPoint[] racePoints;
    CarPath _racePath;

    public BezierPoint[] driveToRacetrackPoints;
    CarPath _driveToRacetrackPath;

    public BezierPoint[] driveFromRacetrackPoints;
    CarPath _driveFromRacetrackPath;

    public BezierPoint[] driveToPaintPoints;
    CarPath _driveToPaintPath;

    public BezierPoint[] driveFromPaintPoints;
    CarPath _driveFromPaintPath;

    public BezierPoint[] driveToDynoPoints;
    CarPath _driveToDynoPath;

    public BezierPoint[] driveFromDynoPoints;
    CarPath _driveFromDynoPath;

    ActivePath _activePath;
    /// <summary>
    /// Any value other than None plays acceleration particles. Paint and dyno paths are reset
    /// before being stored so a repeated trip starts from their beginning; race and racetrack paths
    /// are not reset here.
    /// </summary>
    public ActivePath activePath {
        get { return _activePath; }
        set { 
            if (value != ActivePath.None && ParticlesController.Instance != null) {
                ParticlesController.Instance.PlayCarAccelerationParticles();
            }

            if (value == ActivePath.DriveToPaintPath && _driveToPaintPath != null)
                _driveToPaintPath.ResetDistance();
            else if (value == ActivePath.DriveFromPaintPath)
                _driveFromPaintPath.ResetDistance();
            else if (value == ActivePath.DriveToDynoPath && _driveToDynoPath != null)
                _driveToDynoPath.ResetDistance();
            else if (value == ActivePath.DriveFromDynoPath)
                _driveFromDynoPath.ResetDistance();
            
            _activePath = value;
        }
    }

    /// <summary>
    /// Both values are passed unchanged to every CarPath built in Awake.
    /// </summary>
    public int curvePointCount;
    public int resolution;

    /// <summary>
    /// Units per second, since Update multiplies it by deltaTime before advancing the path.
    /// </summary>
    public float speed;
    public float maxSpeed;
    public float maxAcceleration;
    public float maxDeceleration;

    public GameObject FRWheel;
    public GameObject FLWheel;
    public GameObject RRWheel;
    public GameObject RLWheel;
    public GameObject platform;

    public float rotationSpeed;

    public int lapsToMake;
    int _lap;
    /// <summary>
    /// Reaching lapsToMake stops the timer, moves the game to DriveFromRace and stores 0 instead of
    /// lapsToMake: with lapsToMake 3, Lap counts 0, 1, 2, and setting 3 ends the race.
    /// </summary>
    public int Lap {
        get {
            return _lap;
        }
        set {
            if (value == lapsToMake) {
                GameController.Instance.StopTimer();
                GameController.Instance.gameState = GameState.DriveFromRace;
                _lap = 0;
            }
            else
                _lap = value;
        }
    }
    /// <summary>
    /// The lap length is the last race waypoint's distance, so 3 laps of a 500-unit track give
    /// 1500.
    /// </summary>
    public float TotalRaceDistance {
        get { return lapsToMake * _racePath.waypoints.Last().distance; }
    }

    /// <summary>
    /// Completed laps plus progress in the current lap: Lap 1, currentDistance 120, lap length 500
    /// gives 620.
    /// </summary>
    public float CurrentDistance {
        get { return Lap * _racePath.waypoints.Last().distance + _racePath.currentDistance; }
    }

    /// <summary>
    /// Yaw in degrees that Rotate turns the car to when it comes back from a trip.
    /// </summary>
    public float garageRotation = 180f;

    float wheelRadius = 5f;
    public bool canDrive = true;
    public bool gettingBack;

    /// <summary>
    /// Set by OnTriggerEnter and kept until another zone is entered; tapAcceleration is a one-frame
    /// boost cleared in Update.
    /// </summary>
    public AccelerationState currentAccelerationState;
    float currentAccelerationMultiplier;
    float tapAcceleration;

    /// <summary>
    /// The activePath setter runs with None at the end, so no particles play and no path is reset.
    /// </summary>
    void Awake() {
        wheelCircumference = 2 * Mathf.PI * wheelRadius;
        // TouchControl.Instance must already exist when this Awake runs.
        TouchControl.Instance.OnTouch += OnTouch;

        _racePath = new CarPath(curvePointCount, resolution, racePoints);
        _driveToRacetrackPath = new CarPath(curvePointCount, resolution, driveToRacetrackPoints);
        _driveFromRacetrackPath = new CarPath(curvePointCount, resolution, driveFromRacetrackPoints);
        _driveToPaintPath = new CarPath(curvePointCount, resolution, driveToPaintPoints);
        _driveFromPaintPath = new CarPath(curvePointCount, resolution, driveFromPaintPoints.CustReverse());
        _driveToDynoPath = new CarPath(curvePointCount, resolution, driveToDynoPoints);
        _driveFromDynoPath = new CarPath(curvePointCount, resolution, driveFromDynoPoints.CustReverse());

        activePath = ActivePath.None;
    }

    /// <summary>
    /// Only acts during the race; the boost is assigned rather than added, so several taps in one
    /// frame count once.
    /// </summary>
    void OnTouch(GameObject g, Vector2 coordinates) {
        if (activePath == ActivePath.RacePath) {
            tapAcceleration = 3;
            ParticlesController.Instance.PlayExhaustAccelerationParticles();
        }
    }

    /// <summary>
    /// Each trigger this car enters is expected to carry an AccelerationZone; its state and
    /// multiplier feed GetCurrentAcceleration.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        AccelerationZone zone = other.GetComponent<AccelerationZone>();
        currentAccelerationState = zone.accelerationState;
        currentAccelerationMultiplier = zone.accelerationMultiplier;
    }

    /// <summary>
    /// Holds the latest Rotate coroutine so StopRotating can end the endless spin started on paint
    /// arrival.
    /// </summary>
    Coroutine lastRoutine;

    /// <summary>
    /// Only stops the coroutine; a DOTween rotation that Rotate already started keeps running.
    /// </summary>
    public void StopRotating() {
        if (lastRoutine != null)
            StopCoroutine(lastRoutine);
    }

    /// <summary>
    /// gettingBack stays true until a paint or dyno return path finishes in Update.
    /// </summary>
    public void RotateBack(float duration) {
        gettingBack = true;
        lastRoutine = StartCoroutine(Rotate(garageRotation, duration, true));
    }

    float wheelCircumference;

    /// <summary>
    /// A negative s, the default, means the current speed is used. Distance this frame divided by
    /// circumference times 180 gives degrees: speed 100, deltaTime 0.02 and radius 5 give 2 / 31.42
    /// × 180 ≈ 11.5.
    /// </summary>
    public void SpinWheels(float s = -1) {
        Vector3 angularSpeed = new Vector3((s < 0 ? speed : s) * Time.deltaTime / wheelCircumference * 180, 0, 0);
        FRWheel.transform.Rotate(angularSpeed);
        RLWheel.transform.Rotate(angularSpeed);
        RRWheel.transform.Rotate(angularSpeed);
        FLWheel.transform.Rotate(angularSpeed);
    }

    public float GetRaceDistance() {
        return _racePath.currentDistance;
    }
    public Vector3 GetRacePosition(float dist) {
        return _racePath.GetPointAtDistance(dist).position;
    }

    void Update() {
        if (activePath != ActivePath.None) {
            SpinWheels();

            // A null result from the selected path marks its end and is handled below.
            Waypoint p = new Waypoint();
            if (activePath == ActivePath.DriveToRacetrackPath)
                p = _driveToRacetrackPath.GetNextPointAtDistance(speed * Time.deltaTime);
            else if (activePath == ActivePath.RacePath)
                p = _racePath.GetNextPointAtDistance(speed * Time.deltaTime, true);
            else if (activePath == ActivePath.DriveFromRacePath)
                p = _driveFromRacetrackPath.GetNextPointAtDistance(speed * Time.deltaTime);
            else if (activePath == ActivePath.DriveToPaintPath)
                p = _driveToPaintPath.GetNextPointAtDistance(speed * Time.deltaTime);
            else if (activePath == ActivePath.DriveFromPaintPath)
                p = _driveFromPaintPath.GetNextPointAtDistance(speed * Time.deltaTime);
            else if (activePath == ActivePath.DriveToDynoPath)
                p = _driveToDynoPath.GetNextPointAtDistance(speed * Time.deltaTime);
            else if (activePath == ActivePath.DriveFromDynoPath)
                p = _driveFromDynoPath.GetNextPointAtDistance(speed * Time.deltaTime);

            // Speed is zeroed so the next trip starts from rest.
            if (p == null) {
                speed = 0;

                if (activePath == ActivePath.DriveToRacetrackPath)
                    GameController.Instance.gameState = GameState.CountdownToRace;
                else if (activePath == ActivePath.DriveToPaintPath) {
                    transform.position = driveToPaintPoints[driveToPaintPoints.Length - 1].transform.position;
                    GameController.Instance.gameState = GameState.None;
                    // Stopping first keeps two Rotate coroutines from spinning the car at once.
                    StopRotating();
                    lastRoutine = StartCoroutine(Rotate(-1));
                }
                else if (activePath == ActivePath.DriveFromPaintPath) {
                    // Return trips end at the first point of the matching outgoing array, where
                    // that trip began.
                    transform.position = driveToPaintPoints[0].transform.position;
                    GameController.Instance.gameState = GameState.None;
                    StopRotating();
                    lastRoutine = StartCoroutine(Rotate(garageRotation));
                    gettingBack = false;
                }
                else if (activePath == ActivePath.DriveToDynoPath) {
                    transform.position = driveToDynoPoints[driveToDynoPoints.Length - 1].transform.position;
                    // The dyno arrival faces zero rotation instead of spinning.
                    transform.rotation = Quaternion.Euler(Vector3.zero);
                    GameController.Instance.gameState = GameState.None;
                }
                else if (activePath == ActivePath.DriveFromDynoPath) {
                    transform.position = driveToDynoPoints[0].transform.position;
                    GameController.Instance.gameState = GameState.None;
                    StopRotating();
                    lastRoutine = StartCoroutine(Rotate(garageRotation));
                    gettingBack = false;
                }
                else if (activePath == ActivePath.DriveFromRacePath) {
                    transform.position = driveToRacetrackPoints[0].transform.position;
                    GameController.Instance.gameState = GameState.None;
                    StopRotating();
                    lastRoutine = StartCoroutine(Rotate(garageRotation));
                }
                // Going through the setter, so no particles play and no path is reset.
                activePath = ActivePath.None;    
            }
            else {
                // Once 10% or fewer of the dyno waypoints are at or beyond p, the car is held at
                // zero rotation: with 200 waypoints this starts when 20 or fewer remain.
                if (activePath == ActivePath.DriveToDynoPath 
                    && _driveToDynoPath.waypoints.Where(w => w.distance >= p.distance).Count() <= _driveToDynoPath.waypoints.Count * 0.1) {
                    transform.rotation = Quaternion.Euler(Vector3.zero);
                } else if (Vector3.Distance(p.position, transform.position) > 1.5f) {
                    Vector3 b = transform.forward;
                    transform.LookAt(p.position);
                    Vector3 a = transform.forward;
                    // Angle between old and new forward; the sign from the cross product's y tells
                    // the particles which way the car turned.
                    float ang = Vector3.Angle(b, a);

                    // Cornering particles need a turn over 3 degrees in one frame at a speed above
                    // 400.
                    if (ang > 3 && speed > 400) {
                        Vector3 cross = Vector3.Cross(b, a);
                        if (cross.y < 0) {
                            ang = -ang;
                        }
                        ParticlesController.Instance.PlayCarCorneringParticles(ang > 0);
                    }
                }
                transform.position = p.position;

                // The new speed takes effect next frame, after this frame's move.
                speed += GetCurrentAcceleration() + tapAcceleration;
                tapAcceleration = 0;
            }
        }
    }

    /// <summary>
    /// A target of -1 spins car and platform forever at rotationSpeed degrees per second; any other
    /// target starts yaw tweens over duration and the coroutine ends at once.
    /// </summary>
    IEnumerator Rotate(float target, float duration = 0.3f, bool withPlatform = false) {
        if (target != -1) {
            transform.DORotate(new Vector3(0, target, 0), duration);
            if (withPlatform)
                platform.transform.DORotate(new Vector3(0, target, 0), duration);
        }
        else {
            while (true) {
                platform.transform.Rotate(new Vector3(0, rotationSpeed, 0) * Time.deltaTime);
                transform.Rotate(new Vector3(0, rotationSpeed, 0) * Time.deltaTime);
                yield return null;
            }
        }
    }

    /// <summary>
    /// t scales the result to a 60 fps frame. Accelerate shrinks linearly to zero at maxSpeed:
    /// maxAcceleration 10, speed 300 of 600 and bonus 1 give 5. Decelerate is at least 10% of
    /// maxDeceleration and clamped to it: 20 × (0.1 + 0.5) gives -12. Any other state gives 0.
    /// </summary>
    float GetCurrentAcceleration() {
        float acceleration = 0;
        float t = 60 * Time.deltaTime;

        if (currentAccelerationState == AccelerationState.Accelerate) {
            acceleration = maxAcceleration * (1 - speed / maxSpeed) * Part.totalSpeedBonus;
        }
        else if (currentAccelerationState == AccelerationState.Decelerate) {
            acceleration = 0 - Mathf.Clamp(maxDeceleration * (.1f + speed / maxSpeed), 0, maxDeceleration);
        }
        return acceleration * currentAccelerationMultiplier * t;
    }
}
