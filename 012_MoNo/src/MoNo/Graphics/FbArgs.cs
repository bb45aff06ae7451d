/*
 * Holds the settings for drawing off-screen into a framebuffer: which depth, stencil and colour
 * attachments to create, plus the screen size, world bounds, camera, lights and clear values. The
 * New overloads fill common defaults and derive a camera from a rotation, a normal, an axis pair
 * or an existing camera. Bind turns the settings into a ready framebuffer in a fixed order: create
 * it, attach buffers, bind, make a scene context, apply the camera, clear, set the projection and
 * begin the world scene with the lights. Equality and hashing are value-based, with most of the
 * field-by-field work done by a shared helper.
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
	public sealed class FbArgs : IEquatable<FbArgs>, IStructuralEquatable
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool useDepthBuffer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool useStencilBuffer;
        /// <summary>
        /// None leaves the framebuffer without a colour attachment.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<GLTextureType> colorBufferType;
        /// <summary>
        /// The size of the framebuffer that Bind creates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Size2i screenSize;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Sphere3d worldSphere;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CameraData camera;
        /// <summary>
        /// Passed unchanged to the world scene in Bind. New leaves it as an empty array.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Light[] lights;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color4f clearColor;
        /// <summary>
        /// The depth value the clear in Bind writes. New uses 1.0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double clearDepth;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int clearStencil;
        
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool UseDepthBuffer {
            get { 
              return this.useDepthBuffer;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool UseStencilBuffer {
          get {
              return this.useStencilBuffer;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<GLTextureType> ColorBufferType {
          get {
              return this.colorBufferType;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public Size2i ScreenSize {
          get {
              return this.screenSize;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public Sphere3d WorldSphere {
          get {
              return this.worldSphere;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public CameraData Camera {
          get {
              return this.camera;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public Light[] Lights {
          get {
              return this.lights;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public Color4f ClearColor {
          get {
              return this.clearColor;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public double ClearDepth {
          get {
              return this.clearDepth;
          }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public int ClearStencil {
          get {
              return this.clearStencil;
          }
        }
        
        public FbArgs (bool useDepthBuffer, bool useStencilBuffer, FSharpOption<GLTextureType> colorBufferType, Size2i screenSize, Sphere3d worldSphere, CameraData camera, Light[] lights, Color4f clearColor, double clearDepth, int clearStencil){ 
            this.useDepthBuffer = useDepthBuffer;
            this.useStencilBuffer = useStencilBuffer;
            this.colorBufferType = colorBufferType;
            this.screenSize = screenSize;
            this.worldSphere = worldSphere;
            this.camera = camera;
            this.lights = lights;
            this.clearColor = clearColor;
            this.clearDepth = clearDepth;
            this.clearStencil = clearStencil;
        }
        
        public int GetHashCode(IEqualityComparer comp) {
            // The helper builds the whole hash from comp and this record.
            return (!(object.ReferenceEquals(this, null)) ? App.Interop.FbArgsEquality.ComputeHash(comp, this, null) : 

                  0);
        }
        
        public override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        public bool Equals(object obj, IEqualityComparer comp) {
            // useDepthBuffer is checked here before the helper compares the rest. An obj that
            // isn't an FbArgs is unequal.
            return (!(object.ReferenceEquals(this, null)) ? ((obj is FbArgs) && ((this.useDepthBuffer == ((FbArgs)obj).useDepthBuffer) && App.Interop.FbArgsEquality.AreEqualWithComparer(this, (FbArgs)obj, comp, null))) : 
                  
                  object.ReferenceEquals(obj, null));
        }
        
        public static FbArgs New(Size2i size, Sphere3d world, CameraData camera) {
            bool useDepthBuffer = true;
            bool useStencilBuffer = true;
            FSharpOption<GLTextureType> colorBufferType = FSharpOption<GLTextureType>.Some(GLTextureType.RGBA8);
            // An empty array rather than null is used as the lights list.
            Light[] lights = new Light[0];
            Color4f clearColor = default(Color4f);
            // Defaults: depth and stencil on, an RGBA8 colour texture, no lights, a
            // default(Color4f) clear colour, clear depth 1.0 and clear stencil 0.
            return new FbArgs(useDepthBuffer, useStencilBuffer, colorBufferType, size, world, camera, lights, clearColor, 1.0, 0);
        }
        
        public static FbArgs New(ICamera camera) {
            Size2i size = camera.ScreenSize;
            Sphere3d world = camera.WorldSphere;
            // The size and world bounds come from the camera itself, together with a CameraData
            // built from it.
            return FbArgs.New(size, world, new CameraData(camera));
        }
        
        public static FbArgs New(Size2i size, Sphere3d world, Rotation3d viewrot) {
            CameraData cameraData = new CameraData();
            // The view is centred on the world sphere's centre and oriented by viewrot.
            // ViewingScale is set to the sphere's radius, so a sphere of radius 5 gives a scale of
            // 5.
            cameraData.ViewingPos = new CodSys3d(viewrot, world.Center);
            cameraData.ViewingScale = world.Radius;
            return FbArgs.New(size, world, cameraData);
        }
        
        public static FbArgs New(Size2i size, Sphere3d world, Vector3d n) {
            // The rotation is built from Ez and n, then goes through the rotation overload.
            Rotation3d viewrot = new Rotation3d(Vector3d.Ez, n);
            return FbArgs.New(size, world, viewrot);
        }
        
        public static FbArgs New(Size2i size, Sphere3d world, Vector3d u, Vector3d v) {
            // The rotation comes from the two vectors u and v through CodSys3d.MakeRotation.
            Rotation3d viewrot = CodSys3d.MakeRotation(u, v);
            return FbArgs.New(size, world, viewrot);
        }
        
        public static FbArgs New(Size2i size, Sphere3d world) {
            // The unit rotation keeps the default orientation.
            Rotation3d viewrot = Rotation3d.Unit;
            return FbArgs.New(size, world, viewrot);
        }
        
        public FbContext Bind() {
            Size2i size = this.screenSize;
            IFramebuffer fb = MGL.GenFramebuffer(size);
            var withDepth = this.useDepthBuffer;
            var withStencil = this.useStencilBuffer;
            // Depth and stencil together share one DepthStencil renderbuffer, and either one alone
            // gets its own. With neither, no renderbuffer is added.
            if (withDepth) {
                if (withStencil) {
                  uint dbo = fb.AssignRenderBuffer(GLAttachment.DepthStencil);
                } else {
                  uint dbo = fb.AssignRenderBuffer(GLAttachment.Depth);
                }
            } else if (withStencil) {
              uint sbo = fb.AssignRenderBuffer(GLAttachment.Stencil);
            } else {
            }
            
            FSharpOption<GLTextureType> colorType = this.colorBufferType;
            // Color00 gets a texture of the requested type only when the option is Some.
            if (colorType != null) {
                GLTextureType tex = colorType.Value;
                MGL.ITexture cbo = fb.AssignTexture(GLAttachment.Color00, tex);
            }
            
            // Binding comes before the clear, so the clear applies to this framebuffer. The
            // returned disposable goes into the FbContext.
            IDisposable gl = fb.Bind();
            IBoundary3d boundary = (IBoundary3d)this.worldSphere;
            // The Sphere3d is cast to IBoundary3d to give the scene context its bounds.
            ISceneContext ctx = GraphicsUT.CreateSceneContext(fb, boundary);
            // The camera is applied to the context before InitProjection runs, so InitProjection
            // sees the applied camera.
            this.camera.ApplyTo(ctx.Camera);
            Color4f clearColor = this.clearColor;
            MGL.ClearBuffers(clearColor, this.clearDepth, this.clearStencil);
            GraphicsUT.InitProjection(ctx);
            Light[] lights = this.lights;
            IScope ctx2 = GraphicsUT.BeginWorldScene(ctx, lights);
            // The FbContext holds the framebuffer, its binding and the world-scene scope.
            FbContext context = new FbContext(fb, gl, ctx2);
            return context;
        }
        
        public bool Equals(FbArgs obj) {
            // Both flags are compared here, then the helper compares the rest. A null obj is
            // unequal.
            return (!(object.ReferenceEquals(this, null)) ? (!(object.ReferenceEquals(obj, null)) ? (this.useDepthBuffer == obj.useDepthBuffer && 
                      (this.useStencilBuffer == obj.useStencilBuffer && App.Interop.FbArgsEquality.IsEqualTo(this, obj, null))) : false) : object.ReferenceEquals(obj, null));
        }
        
        public override bool Equals(object obj) {
            // Objects that aren't FbArgs, null included, compare unequal.
            return (obj is FbArgs ? this.Equals((FbArgs)obj) : false);
        }
	}
}
