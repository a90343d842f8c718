/*
 * A cell of the path-search grid: X and Y on the ground, Z the layer. PathFinder reuses one
 * instance while it looks at neighbours and copies it for each queued node.
 */
namespace AStar
{
    public class Point3D
    {
        public int X;
        public int Y;
        public int Z;

        public Point3D(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(Point3D point) : this(point.X, point.Y, point.Z)
        {
        }

        public static Point3D Zero
        {
            get { return new Point3D(0, 0, 0); }
        }

        public int GetDistanceSquared(Point3D point)
        {
            int dX = X - point.X;
            int dY = Y - point.Y;
            int dZ = Z - point.Z;
            return dX * dX + dY * dY + dZ * dZ;
        }

        public static Point3D operator +(Point3D a, Point3D b)
        {
            return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }
    }
}
