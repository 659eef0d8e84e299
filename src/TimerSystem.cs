using UnityEngine;

/// <summary>
/// Game system added by GameManager beside the others. Timers count on the game clock
/// (Time.time) themselves, so this system holds no state of its own.
/// </summary>
public class TimerSystem : MonoBehaviour
{
}
