/*
 * Holds an empty Main entry point that performs no work when run.
 */
namespace AStar
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
