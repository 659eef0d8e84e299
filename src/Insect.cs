using UnityEngine;

/// <summary>
/// A bug of the island that the player can catch with the net. It wanders around the spot it
/// appeared at (a flyer visits its flower, hopping around it a number of times), flees when the
/// player runs at it, and once it has fled far enough it stays hidden (frozen) until the insect
/// system uses it again.
/// </summary>
public class Insect : MonoBehaviour
{
	public enum InsectTypes
	{
		CRAWLING,
		FLYING
	}

	/// <summary>
	/// The insect's name is also the ID of its collectable item and of its prefab.
	/// </summary>
	public enum InsectNames
	{
		LADYBUG,
		BEETLE,
		ANT,
		SNAIL,
		CATERPILLAR,
		BUTTERFLY,
		DRAGONFLY,
		BEE,
		MOTH
	}

	#region Variables
	private const float WANDER_RADIUS = 1.5f;
	private const float FLEE_DISTANCE = 1f;
	private const float FLEE_TIME = 2f;

	[SerializeField] private InsectNames insectName = InsectNames.LADYBUG;
	[SerializeField] private InsectTypes insectType = InsectTypes.CRAWLING;
	[SerializeField] private float speed = 0.4f;

	private Transform cachedTransform;
	private float length;
	private bool frozen;
	private bool escaping;
	private float escapeEndTime;

	private Vector3 homePosition;
	private Vector3 wanderTarget;
	private Plant destinationPlant;
	private Vector3 destinationPosition;
	private int visitsLeft;
	#endregion

	#region Properties
	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	public InsectNames InsectName { get { return insectName; } }
	public InsectTypes InsectType { get { return insectType; } }
	public bool IsFlying { get { return insectType == InsectTypes.FLYING; } }

	/// <summary>
	/// The size of the caught insect, drawn from its item's size range.
	/// </summary>
	public float Length
	{
		get { return length; }
		set { length = value; }
	}

	/// <summary>
	/// Hidden and still: the insect has fled or burrowed away.
	/// </summary>
	public bool Frozen { get { return frozen; } }
	public bool Escaping { get { return escaping; } }

	/// <summary>
	/// The flower a flyer was attracted to.
	/// </summary>
	public Plant DestinationPlant
	{
		get { return destinationPlant; }
		set { destinationPlant = value; }
	}

	public Vector3 DestinationPosition
	{
		get { return destinationPosition; }
		set
		{
			destinationPosition = value;
			homePosition = new Vector3(value.x, CachedTransform.position.y, value.z);
			wanderTarget = homePosition;
		}
	}
	#endregion

	#region Functions
	public void Init()
	{
		homePosition = CachedTransform.position;
		wanderTarget = homePosition;
		frozen = false;
		escaping = false;
	}

	/// <summary>
	/// A flyer hops around its flower once per growth stage of the flower before it moves on.
	/// </summary>
	public void SetIntervals(int count)
	{
		visitsLeft = Mathf.Max(1, count);
	}

	/// <summary>
	/// Brings a frozen insect back at the position.
	/// </summary>
	public void Reset(Vector3 position)
	{
		CachedTransform.position = position;
		gameObject.SetActive(true);
		Init();
	}

	public string GetInsectName(InsectNames name)
	{
		return name.ToString();
	}

	private void Update()
	{
		if (frozen)
		{
			return;
		}

		Player player = Manager<GameManager>.Instance.Player;

		if (escaping)
		{
			CachedTransform.position += (CachedTransform.forward + (IsFlying ? Vector3.up * 0.5f : Vector3.zero)) * speed * 3f * Time.deltaTime;
			if (Time.time >= escapeEndTime)
			{
				Freeze();
			}
			return;
		}

		// A player running at the insect scares it off.
		if (player != null && player.Speed > player.BaseSpeed && (player.CachedTransform.position - CachedTransform.position).sqrMagnitude < FLEE_DISTANCE * FLEE_DISTANCE)
		{
			Escape(player.CachedTransform.position);
			return;
		}

		Wander();
	}

	private void Wander()
	{
		Vector3 offset = wanderTarget - CachedTransform.position;
		offset.y = 0f;

		if (offset.sqrMagnitude < 0.01f)
		{
			if (destinationPlant != null && --visitsLeft <= 0)
			{
				// Done with the flower: the insect stays around where it is now.
				destinationPlant.CurrentStage.FlowerData.CurrentAttractedInsects--;
				destinationPlant = null;
				homePosition = CachedTransform.position;
			}

			float angle = Random.Range(0f, Mathf.PI * 2f);
			float radius = Random.Range(0f, WANDER_RADIUS);
			wanderTarget = homePosition + new Vector3(Mathf.Sin(angle) * radius, 0f, Mathf.Cos(angle) * radius);
			return;
		}

		CachedTransform.eulerAngles = new Vector3(0f, Mathf.Atan2(offset.x, offset.z) * Mathf.Rad2Deg, 0f);
		CachedTransform.position += offset.normalized * Mathf.Min(speed * Time.deltaTime, offset.magnitude);
	}

	private void Escape(Vector3 from)
	{
		Vector3 away = CachedTransform.position - from;
		away.y = 0f;
		if (away.sqrMagnitude > 0f)
		{
			CachedTransform.eulerAngles = new Vector3(0f, Mathf.Atan2(away.x, away.z) * Mathf.Rad2Deg, 0f);
		}

		escaping = true;
		escapeEndTime = Time.time + FLEE_TIME;

		if (destinationPlant != null)
		{
			destinationPlant.CurrentStage.FlowerData.CurrentAttractedInsects--;
			destinationPlant = null;
		}
	}

	private void Freeze()
	{
		escaping = false;
		frozen = true;
		gameObject.SetActive(false);
	}
	#endregion
}
