using EpPathFinding.cs;
using System.Collections.Generic;

/**
* Path finding uses the A* works.
* Look at: http://qiao.github.io/PathFinding.js/visual/ to visualize how the algorithms work
* The PathFinder object needs to be initialized with the max height and width of our dangeon level
* Jumppoint is generally better optimized and used for bigger distance
* Brushfire is better optimized and used for smaller distance   
*/
public class PathFinderHelper
{		
	/// <summary>
	/// A single parameter object is reused, so searches must run one at a time.
	/// </summary>
	private JumpPointParam param;
	public StaticGrid grid;
	
		
	/// <summary>
	/// Grid size is fixed here. Walkability is set afterwards through grid.
	/// </summary>
	public PathFinderHelper(int width, int height)
	{		
		grid = new StaticGrid(width, height, null);
		
		param = new JumpPointParam(
			grid, /**< Grid object */
			true, /**< Allow path to run diagonally */
			true, /**< Allow path to cut corners around obstacles */
			true, /**< Use heuristic. If false, switch to Dijkstra's algorithm */ 
			HeuristicMode.EUCLIDEAN); /**< Switch heuristic between EUCLIDEAN, MANHATTAN, CHEBYSHEV */
	}
	
	/**
	* Finds a path using JumpPointFinder with the specified start position and target position
	* The returned List is an actual list of Coord we can move the player along.
	*/
	public List<Coord> findPath(Coord startPos, Coord endPos) {				
		// Reset replaces the start and end cells while keeping the grid and options.
		param.Reset(startPos, endPos, null);
		var result = JumpPointFinder.FindPath(param);
		// Expands the jump points into every cell along the path.
		var path = JumpPointFinder.GetFullPath(result);
		return path;
	}
}
