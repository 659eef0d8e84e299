/*
 * Empty class; its Obsolete error flag makes any use fail to compile.
 */
using System;

namespace Pathfinding
{
	[Obsolete("This class has been replaced with GraphNode, it may be removed in future versions", true)]
	public class Node
	{
	}
}
