/*
 * Memento that snapshots the object when its episode starts and when it ends, restoring the first
 * snapshot on rollback and the second on replay.
 */
namespace MoNo.Core
{
	public class MementoByBackup<TBackup> : IMemento where TBackup : IBackup, new()
	{
		private TBackup _before = new TBackup();
		private TBackup _after = new TBackup();

		void IMemento.Start(IMemorable self)
		{
			_before.BackupFrom(self);
		}

		void IMemento.End(IMemorable self)
		{
			_after.BackupFrom(self);
		}

		void IMemento.Rollback(IMemorable self)
		{
			_before.RecoveryTo(self);
		}

		void IMemento.Replay(IMemorable self)
		{
			_after.RecoveryTo(self);
		}
	}
}
