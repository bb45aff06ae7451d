/*
 * Holds a camera's five settings (position, center, scale, angle, perspective) as a plain
 * serializable record. The record can copy state out of an ICamera, write it back, compare itself
 * with another record field by field, and blend two records by weight. CameraFactory builds Camera
 * instances whose screen size is fixed, or, for a Control, held in a Breath that the SizeChanged
 * handler overwrites; it can also copy an existing Camera.
 */
using System;
using System.Windows.Forms;
using MoNo.Core;
using MoNo.OpenGL;

namespace MoNo.Graphics {
	/// <summary>パースなどを指定できるカメラのデータです。</summary>
	[ Serializable() ]
	public sealed class CameraData {
		/// <summary>パース状態にあるかどうかを取得・設定します。</summary>
		public bool Perspective;
		/// <summary>中心の向きと原点を取得・設定します。</summary>
		public CodSys3d ViewingPos = CodSys3d.Unit;
		/// <summary>中心点をスクリーン面上の 2 次元で表す点を取得・設定します
		/// （基点をスクリーン中心にとります）。</summary>
		public Point2d ViewingCenter = Point2d.Zero;
		/// <summary>可視領域の横半分または縦半分の長さであるスケール値を
		/// 取得・設定します。</summary>
		public double ViewingScale = 1;
		/// <summary>視野角を取得・設定します。</summary>
		public double ViewingAngle = Angle.DegToRad(10);

		/// <summary>インスタンスを初期化します。</summary>
		public CameraData() { }

		/// <summary>指定したカメラの状態を複製して初期化します。</summary>
		public CameraData(ICamera camera) {
			ViewingPos = camera.ViewingPos;
			ViewingCenter = camera.ViewingCenter;
			ViewingScale = camera.ViewingScale;
			ViewingAngle = camera.ViewingAngle;
			Perspective = camera.Perspective;
		}

		/// <summary>指定したカメラにこのカメラのデータを適用します。</summary>
		public void ApplyTo(ICamera camera) {
			camera.ViewingPos = ViewingPos;
			camera.ViewingCenter = ViewingCenter;
			camera.ViewingScale = ViewingScale;
			camera.ViewingAngle = ViewingAngle;
			camera.Perspective = Perspective;
		}

		/// <summary>ハッシュコード関数です。</summary>
		public override int GetHashCode() {
			// Records that differ only in scale, angle, center or perspective get the same hash.
			return ViewingPos.GetHashCode();	// 先頭を調べればほとんど十分。
		}

		/// <summary><see cref="object.Equals"/> と等価なメソッドです。</summary>
		public override bool Equals(Object obj) {
			// After the type test the check goes to the == operator, so a null or non-CameraData
			// argument gives false.
			return obj is CameraData && this == (CameraData)obj;
		}

		/// <summary>2 つのカメラが等しいかどうか調べます。</summary>
		public static bool operator == (CameraData camera1, CameraData camera2) {
			// The casts to Object make these reference comparisons rather than recursive calls to
			// this operator. The same reference, including both null, counts as equal; exactly one
			// null counts as unequal.
			if ((Object)camera1 == camera2) return true;
			if ((Object)camera1 == null) return false;
			if ((Object)camera2 == null) return false;
			// Doubles are compared with exact ==, so a NaN field makes two distinct records
			// unequal.
			return camera1.ViewingPos == camera2.ViewingPos &&
				camera1.ViewingScale == camera2.ViewingScale &&
				camera1.ViewingAngle == camera2.ViewingAngle &&
				camera1.Perspective == camera2.Perspective &&
				camera1.ViewingCenter == camera2.ViewingCenter;
		}

		/// <summary>2 つのカメラが等しくないかどうか調べます。</summary>
		public static bool operator != (CameraData camera1, CameraData camera2) {
			return !(camera1 == camera2);
		}

		/// <summary>2 つのカメラデータを線形に補間したデータを返します。</summary>
		public static CameraData Interpolate(
			CameraData c1, double w1, CameraData c2, double w2)
		{
			// The weights need not sum to 1, because scale and angle are divided by w1 + w2. For
			// example, scales 2 and 4 with weights 1 and 3 give (2 + 12) / 4 = 3.5. Perspective is
			// never blended and always comes from c1.
			return new CameraData() {
				ViewingPos = CodSys3d.Interpolate(c1.ViewingPos, w1, c2.ViewingPos, w2),
				ViewingCenter = Point2d.Interpolate(
					c1.ViewingCenter, w1, c2.ViewingCenter, w2),
				ViewingScale = (w1 * c1.ViewingScale + w2 * c2.ViewingScale) / (w1 + w2),
				ViewingAngle = (w1 * c1.ViewingAngle + w2 * c2.ViewingAngle) / (w1 + w2),
				Perspective = c1.Perspective
			};
		}

		/// <summary>2 つのカメラデータを線形に補間したデータを返します。</summary>
		public static CameraData Interpolate(CameraData c1, CameraData c2, double w2) {
			// w2 is c2's share: 0 gives c1's scale and angle, 1 gives c2's, and 0.25 with scales 2
			// and 4 gives 0.75·2 + 0.25·4 = 2.5.
			return new CameraData() {
				ViewingPos = CodSys3d.Interpolate(c1.ViewingPos, c2.ViewingPos, w2),
				ViewingCenter = Point2d.Interpolate(c1.ViewingCenter, c2.ViewingCenter, w2),
				ViewingScale = (1 - w2) * c1.ViewingScale + w2 * c2.ViewingScale,
				ViewingAngle = (1 - w2) * c1.ViewingAngle + w2 * c2.ViewingAngle,
				Perspective = c1.Perspective
			};
		}
	}

	/// <summary>カメラのファクトリです。</summary>
	public static class CameraFactory {
		/// <summary>スクリーンの大きさを指定して、ICamera を生成します。</summary>
		/// <remarks>スクリーンの大きさは固定されます（カメラにスクリーンの大きさを
		/// 変更させるイベント機能は提供されません）。</remarks>
		public static ICamera NewInstance(IBoundary3d world, Size2i screenSize) {
			return new Camera(world, screenSize);
		}

		/// <summary>スクリーンを指定して、ICamera を生成します。</summary>
		/// <remarks>スクリーンがリサイズされた時、カメラの状態は変更されます。</remarks>
		public static ICamera NewInstance(
			IBoundary3d world, System.Windows.Forms.Control screen)
		{
			// The size lives in a Breath that the resize handler overwrites, so the camera sees
			// the new size on every later read.
			var size = new Breath<Size2i>(GraphicsUT.ToSize2i(screen.Size));
			screen.SizeChanged += (sender, e) =>
				{ size.Value = GraphicsUT.ToSize2i(screen.Size); };
			return new Camera(world, size);
		}

		/// <summary>スクリーンを指定して、ICamera を生成します。</summary>
		/// <remarks>スクリーンがリサイズされた時、カメラの状態は変更されません。</remarks>
		public static ICamera NewInstance(IBoundary3d world, System.Drawing.Image screen) {
			return new Camera(world, GraphicsUT.ToSize2i(screen.Size));
		}

		/// <summary>ほかのカメラの状態をもとにカメラを生成します。</summary>
		public static ICamera NewInstance(ICamera src) {
			// The cast requires src to be a Camera; any other ICamera implementation throws
			// InvalidCastException.
			return new Camera((Camera)src);
		}
	}
}
