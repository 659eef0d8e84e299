// Stand-in for AstarPath (A* Pathfinding Project): the scene component that holds the navigation graphs.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour {
	public AstarData astarData = new AstarData();
}
