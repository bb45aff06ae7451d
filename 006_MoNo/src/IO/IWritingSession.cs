/*
 * Write-side session that gives an int key for an object.
 */
namespace MoNo.IO
{
    public interface IWritingSession
    {
        int GetKey(object obj);
    }
}
