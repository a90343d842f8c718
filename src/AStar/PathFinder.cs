/*
 * Runs an A* search over the ground layer of a World grid, with straight steps costing 10,
 * diagonal steps costing 14, and an octile distance estimate. FindPath swaps the endpoints so the
 * search runs from the destination back to the origin. The node it returns therefore sits at the
 * origin, and each node links to the node it was reached from, leading toward the destination. For
 * non-flying units, GetClosestFreeSpot first moves both endpoints onto free cells. MinHeap is the
 * open list and a flat bool array is the closed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AStar
{
    public static class PathFinder
    {

        /// <summary>
        /// One of the eight neighbour offsets with its step cost. The cost is 14 when both x and y
        /// change, roughly 10 times the square root of two, and 10 otherwise.
        /// </summary>
        private class Surr
        {
            public Point3D Point;
            public int Cost;

            public Surr(int x, int y, int z)
            {
                Point = new Point3D(x, y, z);
                if (x != 0 && y != 0)
                    Cost = 14;
                else
                    Cost = 10;
            }
        }

        /// <summary>
        /// Eight neighbours on the same layer in a fixed order. The z offset is always zero, so the
        /// search never changes layer.
        /// </summary>
        static Surr[] surrounding = {
            new Surr(0, 1, 0),
            new Surr(1, 0, 0),
            new Surr(1, 1, 0),
            new Surr(0, -1, 0),
            new Surr(-1, 0, 0),
            new Surr(-1, -1, 0),
            new Surr(-1, 1, 0),
            new Surr(1, -1, 0)
        };

        /// <summary>
        /// Finds a way from start to end.
        /// </summary>
        /// <param name="world">World.</param>
        /// <param name="start">Start.</param>
        /// <param name="end">End.</param>
        /// <returns></returns>
        public static SearchNode FindPath(World world, Point3D start, Point3D end, bool isFlying, bool isHover, bool isJumper) 
        {
            // Swapping the arguments makes the search start at end, so the returned node sits at
            // the caller's start and its chain of previous nodes runs toward the caller's end.
            return FindPathReversed(world, end, start, isFlying, isHover, isJumper);
        }

        /// <summary>
        /// Finds path from end to start.
        /// </summary>
        /// <param name="world">World.</param>
        /// <param name="start">Start.</param>
        /// <param name="end">End.</param>
        /// <returns>Last node of path</returns>
        static SearchNode FindPathReversed(World world, Point3D start, Point3D end, bool isFlying, bool isHover, bool isJumper) 
        {
            // Flying units keep their exact endpoints, since the neighbour test below lets them
            // cross any cell; all other units get endpoints moved onto free cells.
            if (!isFlying)
            {
                start = GetClosestFreeSpot(start, world);
                end = GetClosestFreeSpot(end, world);
            }


            //Fetch first Node.
            SearchNode startNode = new SearchNode(start, 0, 0, null);
            //Initialize MinHeap
            MinHeap fringe = new MinHeap();
            fringe.Add(startNode);

            int x = world.Right;
            int y = world.Top;
            int z = world.Back;

            //Init Closed List
            bool[] closed = new bool[x * y * z];
            // The start index includes the z layer, while neighbour indexes below leave z out
            // because the current node's z is forced to zero.
            closed[start.X + (start.Y + start.Z * y) * x] = true;

            //Temporary Variables for Main Loop
            int position = 0;
            int pathCost = 0;
            int dX, dY, estimate = 0;
            int calcCost = 0;

            Surr s;
            //slight performance gain by using this.
            Point3D p = new Point3D(0, 0, 0);

            //Main Loop of algorithm
            while (fringe.HasNext())
            {

                //fetch node with lowest calcCost and remove it from fringe.
                SearchNode curNode = fringe.ExtractFirst();


                //check if solution has been found.
                if (curNode.position.GetDistanceSquared(end) <= 3)
                {
                    // Accepts any node within one cell, diagonal included: an offset of (1,1)
                    // gives squared distance 2 and stops, while (2,0) gives 4 and continues. The
                    // exact end point is then appended as the final node.
                    return new SearchNode(end, curNode.pathCost + 1, curNode.cost + 1, curNode);
                }
                else
                {
                    curNode.position = new Point3D(curNode.position.X, curNode.position.Y, 0); // Uses only ground layer, so all entries are on same layer
                    // Else examine neighbours
                    for (int i = 0; i < surrounding.Length; ++i)
                    {
                        s = surrounding[i];

                        // p is reused for every neighbour; the node queued below gets a Point3D
                        // constructed from it.
                        p.X = curNode.position.X + s.Point.X;
                        p.Y = curNode.position.Y + s.Point.Y;
                        p.Z = curNode.position.Z + s.Point.Z;

                        //calculate position in closed list
                        position = p.X + p.Y * x;

                        //Boundaries are Walls
                        if (position > closed.Length - 1 || position < 0 || p.X < 0 || p.X >= x)
                            continue;

                        // The canyon lookups use map coordinates, so the path cell is converted
                        // first.
                        Vector2i gridPosition = Positioner.GetMapPositionFromPath(new Vector2i(p.X, p.Y));

                        // Hover units may also cross canyons, jumpers may also cross canyon jump
                        // bridges, flying units pass everywhere, and all other units need a free
                        // cell. A cell is taken only the first time it is reached.
                        if ((isHover ? (world.PositionIsFree(p) || GVar.Instance.playerMap.GetCurrentMap().IsCanyonAt(gridPosition.x, gridPosition.y)) : 
                            (isJumper ? (world.PositionIsFree(p) || GVar.Instance.playerMap.GetCurrentMap().IsCanyonJumpBridgeAt(gridPosition.x, gridPosition.y)) : 
                            (isFlying || world.PositionIsFree(p)))) && !closed[position])
                        {
                            // Closing the cell when it is queued, not when it is extracted, keeps
                            // each cell in the fringe at most once.
                            closed[position] = true;
                            //Calculate Path Cost to current Location from Start                        
                            pathCost = curNode.pathCost + s.Cost;

                            //Estimate Path Cost to End (Heuristic) Octi
                            dX = Math.Abs(end.X - p.X);
                            dY = Math.Abs(end.Y - p.Y);

                            estimate = 0;
                            // Octile estimate: diagonal moves cover the shorter axis and straight
                            // moves cover the rest. For dX 5 and dY 2 it gives 14*2 + 10*3 = 58.
                            if (dX > dY)
                                estimate = 14 * dY + 10 * (dX - dY);
                            else
                                estimate = 14 * dX + 10 * (dY - dX);

                            // The fringe is ordered by this total of cost so far plus estimate.
                            calcCost = pathCost + (int)estimate;

                            Point3D newPoint = new Point3D(p);
                            SearchNode newNode = new SearchNode(newPoint, calcCost, pathCost, curNode);
                            fringe.Add(newNode);
                        }
                    }
                }

            }

            //No Solution Found
            return null;
        }

        /// <summary>
        /// Searches outward from a blocked point along eight rays, one cell per round, and returns
        /// the first free cell in a fixed check order. Cells off those rays are never tested.
        /// </summary>
        private static Point3D GetClosestFreeSpot(Point3D start, World world)
        {
            if (world.PositionIsFree(start))
            {
                return start;
            }
                

            int iteration = 1;

            Point3D pointNorth;
            Point3D pointNorthEast;
            Point3D pointEast;
            Point3D pointSouthEast;
            Point3D pointSouth;
            Point3D pointSouthWest;
            Point3D pointWest;
            Point3D pointNorthWest;

            pointNorth = start;
            pointNorthEast = start;
            pointEast = start;
            pointSouthEast = start;
            pointSouth = start;
            pointSouthWest = start;
            pointWest = start;
            pointNorthWest = start;

            // These steps are built while iteration is 1, so each walker moves exactly one cell
            // per round even as iteration grows.
            Point3D pointChangeWest = new Point3D(-iteration, 0, 0);
            Point3D pointChangeNorthWest = new Point3D(-iteration, iteration, 0);
            Point3D pointChangeNorth = new Point3D(0, iteration, 0);
            Point3D pointChangeNorthEast = new Point3D(iteration, iteration, 0);
            Point3D pointChangeEast = new Point3D(iteration, 0, 0);
            Point3D pointChangeSouthEast = new Point3D(iteration, -iteration, 0);
            Point3D pointChangeSouth = new Point3D(0, -iteration, 0);
            Point3D pointChangeSouthWest = new Point3D(-iteration, -iteration, 0);

            while (true)
            {
                // Gives up after 9999 rounds and returns the blocked point unchanged, which the
                // search then uses as it is.
                if (iteration >= 10000)
                {
                    return start;
                }

                pointNorth          += pointChangeWest;
                pointNorthEast      += pointChangeNorthWest;
                pointEast           += pointChangeNorth;
                pointSouthEast      += pointChangeNorthEast;
                pointSouth          += pointChangeEast;
                pointSouthWest      += pointChangeSouthEast;
                pointWest           += pointChangeSouth;
                pointNorthWest      += pointChangeSouthWest;

                // Checks run in this order each round. If the cell one step in -X from a blocked
                // start is free, pointNorth returns it in round one before any other direction is
                // looked at.
                if (world.PositionIsFree(pointNorth))
                {
                    return pointNorth;
                }
                if (world.PositionIsFree(pointNorthEast))
                {
                    return pointNorthEast;
                }
                if (world.PositionIsFree(pointEast))
                {
                    return pointEast;
                }
                if (world.PositionIsFree(pointSouthEast))
                {
                    return pointSouthEast;
                }
                if (world.PositionIsFree(pointSouth))
                {
                    return pointSouth;
                }
                if (world.PositionIsFree(pointSouthWest))
                {
                    return pointSouthWest;
                }
                if (world.PositionIsFree(pointWest))
                {
                    return pointWest;
                }
                if (world.PositionIsFree(pointNorthWest))
                {
                    return pointNorthWest;
                }

                ++iteration;
            }
        }
    }
}
