/*
 * Sends decorative traffic cars along four lanes from a fixed set of pre-created, inactive cars.
 * Awake builds the pool. Update counts down a random cooldown, then takes the first idle car,
 * places and rotates it for the current lane, gives it a random speed, activates it and advances
 * to the next lane.
 */
using UnityEngine;
using System.Collections.Generic;

public class PublicCarPoolController : MonoBehaviour
{
	private static PublicCarPoolController _instance;
	public static PublicCarPoolController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<PublicCarPoolController>();
			}
			return _instance;
		}
	}

	public GameObject parent;

	/// <summary>
	/// Holds only cars waiting to be spawned. Update removes one per spawn.
	/// </summary>
	private List<PublicCarMoveScript> _pool;
	public List<PublicCarMoveScript> Pool
	{
		get
		{
			return _pool;
		}
	}

	public int poolSize;
	public GameObject[] prefabs;

	public Vector3 spawnPositionTopRight;
	public Vector3 spawnPositionTopLeft;
	public Vector3 topRotation;
	public Vector3 spawnPositionBottomRight;
	public Vector3 spawnPositionBottomLeft;
	public Vector3 bottomRotation;

	public float cooldownMin;
	public float cooldownMax;
	public float speedMin;
	public float speedMax;

	private float cooldown;
	private Lanes _laneNumber;
	/// <summary>
	/// Any value past BottomLeft wraps to TopRight, so LaneNumber++ cycles through the lanes in
	/// enum order without going out of range.
	/// </summary>
	private Lanes LaneNumber
	{
		get
		{
			return _laneNumber;
		}
		set
		{
			if (value > Lanes.BottomLeft)
			{
				_laneNumber = Lanes.TopRight;
			}
			else
			{
				_laneNumber = value;
			}
		}
	}

	private void Awake()
	{
		_pool = new List<PublicCarMoveScript>();

		// Prefabs are used in turn: 5 cars from 2 prefabs give prefab 0, 1, 0, 1, 0. Each car is
		// parented, put on layer 9 and deactivated.
		for (int i = 0; i < poolSize; i++)
		{
			GameObject car = Instantiate(prefabs[i % prefabs.Length]);
			car.transform.SetParent(parent.transform);
			car.layer = 9;
			car.SetActive(false);
			_pool.Add(car.GetComponent<PublicCarMoveScript>());
		}

		// The first car appears after cooldownMin seconds. After that the delay is random.
		cooldown = cooldownMin;
	}

	private void Start()
	{

	}

	private void Update()
	{
		cooldown -= Time.deltaTime;

		if (cooldown < 0)
		{
			// The cooldown is rolled again even when the pool is empty, so that slot is skipped
			// and not retried on the next frame.
			cooldown = UnityEngine.Random.Range(cooldownMin, cooldownMax);

			// If there are cars in the pool
			if (Pool.Count > 0)
			{
				var car = Pool.RemoveAtAndReturn(0);
				// Set position based on lane
				if (LaneNumber == Lanes.TopRight)
				{
					car.transform.position = spawnPositionTopRight;
					car.transform.rotation = Quaternion.Euler(topRotation);
				}
				else if (LaneNumber == Lanes.BottomRight)
				{
					car.transform.position = spawnPositionBottomRight;
					car.transform.rotation = Quaternion.Euler(bottomRotation);
				}
				else if (LaneNumber == Lanes.TopLeft)
				{
					car.transform.position = spawnPositionTopLeft;
					car.transform.rotation = Quaternion.Euler(topRotation);
				}
				else if (LaneNumber == Lanes.BottomLeft)
				{
					car.transform.position = spawnPositionBottomLeft;
					car.transform.rotation = Quaternion.Euler(bottomRotation);
				}

				// Set speed
				car.speed = new Vector3(UnityEngine.Random.Range(speedMin, speedMax), 0, 0);
				// Cars are set to speed up again and get a random x speed between speedMin and
				// speedMax before they are activated.
				car.slowDown = false;
				car.gameObject.SetActive(true);

				// Set next lane
				LaneNumber++;
			}
		}
	}
}
