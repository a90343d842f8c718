/*
 * A node of a found path: its cell, the cost used to order the open list, the cost so far, the
 * node it links to (next) and the open list's own link (nextListElem, used by MinHeap).
 */
namespace AStar
{
    public class SearchNode
    {
        public Point3D position;
        public int cost;
        public int pathCost;
        public SearchNode next;
        public SearchNode nextListElem;

        public SearchNode(Point3D position, int cost, int pathCost, SearchNode next)
        {
            this.position = position;
            this.cost = cost;
            this.pathCost = pathCost;
            this.next = next;
        }

        public SearchNode(SearchNode node) : this(node.position, node.cost, node.pathCost, node.next)
        {
        }
    }
}
