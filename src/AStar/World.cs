/*
 * The grid the path search walks: Right x Top cells on Back layers, each free or blocked.
 * Cells outside the grid are not free.
 */
namespace AStar
{
    public class World
    {
        public int Right;
        public int Top;
        public int Back;
        private bool[] blocked;

        public World(int width, int height, int depth)
        {
            Right = width;
            Top = height;
            Back = depth;
            blocked = new bool[width * height * depth];
        }

        public void MarkPosition(Point3D position, bool isBlocked)
        {
            blocked[position.X + (position.Y + position.Z * Top) * Right] = isBlocked;
        }

        public bool PositionIsFree(Point3D position)
        {
            return position.X >= 0 && position.X < Right &&
                position.Y >= 0 && position.Y < Top &&
                position.Z >= 0 && position.Z < Back &&
                !blocked[position.X + (position.Y + position.Z * Top) * Right];
        }
    }
}
