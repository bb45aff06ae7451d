/*
 * Pairs an object hit by a pick with the 3D point where it was hit; the generic form returns that
 * object already typed.
 */
namespace MoNo.Graphics
{
	public class PickInfo
	{
		public readonly object HitObject;
		public readonly Point3d HitPosition;

		public PickInfo(object hitobj, Point3d hitpos) {
			HitObject = hitobj;
			HitPosition = hitpos;
		}
	}

	public class PickInfo<T> : PickInfo
	{
		public new T HitObject { get { return (T)base.HitObject; } }

		public PickInfo(T hitobj, Point3d hitpos) : base(hitobj, hitpos) { }
	}
}
