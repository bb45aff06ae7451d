/*
 * Read-side counterpart to IWritingSession that resolves an int key to an object.
 */
namespace MoNo.IO
{
    public interface IReadingSession
    {
        object GetObject(int key);
    }
}
