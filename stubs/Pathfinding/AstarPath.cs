// Stand-in for AstarPath (A* Pathfinding Project): the scene component that holds the navigation graphs; the
// last one awoken is the active one that seekers search.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour {
	public static AstarPath active;

	public AstarData astarData = new AstarData();

	private void Awake() {
		active = this;
	}
}
