/*
 * Keeps search nodes in a singly linked list through nextListElem: Add inserts each node before
 * the first later node of equal or higher cost, and ExtractFirst pops the head. Call HasNext
 * before ExtractFirst, which reads the head without a null check.
 */
namespace AStar
{
    public class MinHeap
    {
        private SearchNode listHead;
        private SearchNode ptr;
        private SearchNode result;

        public MinHeap()
        {

        }

        public bool HasNext() { return listHead != null; }

        public void Add(SearchNode item)
        {
            if (listHead == null)
                listHead = item;
            else if (item.cost <= listHead.cost)
            {
                item.nextListElem = listHead;
                listHead = item;

            }
            else
            {
                ptr = listHead;
                // Walks until the next node's cost is not below the item's, so the item lands
                // ahead of existing equal-cost nodes.
                while (ptr.nextListElem != null && ptr.nextListElem.cost < item.cost)
                    ptr = ptr.nextListElem;
                item.nextListElem = ptr.nextListElem;
                ptr.nextListElem = item;
            }
        }

        public SearchNode ExtractFirst()
        {
            result = listHead;
            listHead = listHead.nextListElem;
            return result;
        }
    }
}
