/*
 * Platform hook that returns a stream built from the given text, used for map labels.
 */
using System.IO;

namespace AlreVia.Service
{
    public interface IMapLabel
    {
        Stream GetStream(string text);
    }
}
