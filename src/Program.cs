/*
 * Starts the program by creating a Main object and calling its main method.
 */
namespace CountStock
{
    class Program
    {
        static void Main()
        {
            new Main().main();
        }
    }
}
