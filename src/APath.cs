using System.Collections.Generic;

// A walk through the path network, point after point.
public abstract class APath : LinkedList<PathPoint> {
	
	// a cursor that walks this path from one of its points to another, backwards when to comes first
	public abstract ASubPath GetSubPath(PathPoint from, PathPoint to);
}
