/*
 * Platform hook with one call that returns a storage space figure as a double.
 */
namespace AlreVia.Service
{
    public interface IStorage
    {
        double GetSpace();
    }
}
