/*
 * Contract with two calls that each take an IMemorable: one as source, one as destination.
 */
namespace MoNo.Core
{
    public interface IBackup
    {
        void BackupFrom(IMemorable src);
        void RecoveryTo(IMemorable dst);
    }
}
