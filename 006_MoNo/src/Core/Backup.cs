/*
 * Adapts the untyped IBackup calls to the typed BackupFrom and RecoveryTo overrides by casting the
 * argument to T, so an object of another type throws InvalidCastException.
 */
namespace MoNo.Core
{
    public abstract class Backup<T> : IBackup where T : IMemorable
    {
        protected abstract void BackupFrom(T src);
        protected abstract void RecoveryTo(T dst);

        void IBackup.BackupFrom(IMemorable src)
        {
            this.BackupFrom((T)src);
        }

        void IBackup.RecoveryTo(IMemorable dst)
        {
            this.RecoveryTo((T)dst);
        }
    }
}
