/*
 * Pairs a pixel array read from a framebuffer with the camera it was drawn under, and looks pixels
 * up by screen coordinates. The camera's screen size gives the row width and the row count. The
 * array is read as rows stored bottom row first, while y counts from the top. Equality and hashing
 * combine both fields by value.
 */
namespace MoNo.Graphics
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using Microsoft.FSharp.Core;
	using MoNo;
	using MoNo.OpenGL;
	using static MoNo.OpenGL.MGL;
	using Microsoft.FSharp.Collections;

	[Serializable]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class FramebufferImage<T> : IEquatable<FramebufferImage<T>>, IStructuralEquatable
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ICamera camera;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Immutarray<T> image;
        
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public ICamera Camera {
            get { 
              return this.camera;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Immutarray<T> Image {
          get {
              return this.image;
          }
        }
        
        public FramebufferImage (ICamera camera, Immutarray<T> image){ 
            this.camera = camera;
            this.image = image;
        }
        
        public int GetHashCode(IEqualityComparer comp) {
            // The image hash is mixed first and masked to a non-negative value before the camera
            // hash is added.
            return (!(object.ReferenceEquals(this, null)) ? ((int)(2147483647 & ((2125725411 + 
                      LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Immutarray<T>>(comp, this.image)) * 16777619)) * 
                      16777619 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ICamera>(comp, this.camera)) : 

                  0);
        }
        
        public override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        public bool Equals(object obj, IEqualityComparer comp) {
            // The comparer is used for the camera and the image alike. An obj that isn't a
            // FramebufferImage is unequal.
            return (!(object.ReferenceEquals(this, null)) ? ((obj is FramebufferImage<T>) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ICamera>(comp, this.camera, 
                      ((FramebufferImage<T>)obj).camera) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Immutarray<T>>(comp, this.image, 
                      ((FramebufferImage<T>)obj).image))) : 
                  
                  object.ReferenceEquals(obj, null));
        }
        
        public T At(int x, int y) {
            Immutarray<T> image = this.image;
            // The size is read from the camera on every call; it isn't stored with the image.
            Size2i size = this.camera.ScreenSize;
            // Example: on a 4×3 screen, At(1, 0) gives rowOffset 4 × (3 − 0 − 1) = 8 and index 9,
            // which lies in the last stored row. At(1, 2) gives index 1. There is no bounds check,
            // so an x past the width reads into a neighbouring row.
            int rowOffset = size.X * (size.Y - y - 1);
            return image[x + rowOffset];
        }
        
        public T At(Point2i p) {
            return this.At(p.X, p.Y);
        }
        
        public T At(System.Drawing.Point p) {
            return this.At(p.X, p.Y);
        }
        
        public IEnumerable<Tuple<Point2i, T>> Items {
            get {
                // A lazy pixel sequence, top row first.
                return FramebufferImage.unfold2d<T>(this);
            }
        }
        
        public bool Equals(FramebufferImage<T> obj) {
            return (!(object.ReferenceEquals(this, null)) ? (!(object.ReferenceEquals(obj, null)) ? 
                      (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ICamera>(this.camera, obj.camera) && 
                      LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Immutarray<T>>(this.image, obj.image)) : 
                  
                  false) : object.ReferenceEquals(obj, null));
        }
        
        public override bool Equals(object obj) {
            return (obj is FramebufferImage<T> ? this.Equals((FramebufferImage<T>)obj) : 
                  false);
        }
	}
}
