/*
 * Displays a bitmap as a textured quad inside the scene renderer. A texture can be assigned
 * directly, loaded from an embedded resource of the entry assembly, or converted from a WPF
 * ImageSource. The ResourcePath and Source change callbacks both end by assigning Texture, so the
 * Texture callback is the single place where a replaced texture is disposed. The control's size
 * falls back to the texture's pixel size when no explicit size is set.
 */
namespace MoNo.Wpf.Controls {
    using System.Windows;
    using MoNo.OpenGL;
    using System.Linq.Expressions;
    using Color = System.Drawing.Color;
    using MG = MoNo.Graphics;
    using MoNo.Graphics;
    using System.Windows.Media;
    using System.IO;
    using System.Windows.Media.Imaging;
    using Path = System.Drawing.Drawing2D.GraphicsPath;

    public class Image : Control {
        #region dependency properties

        public static readonly DependencyProperty TextureProperty = PropertyHelper<Image>.Register(
            o => o.Texture, null,
            (self, e) => {
                // Replacing or clearing the texture disposes the previous one, so a texture object
                // assigned here is owned by this control from then on.
                if (e.HasOldValue)
                    e.OldValue.Dispose();
            }
        );

        public static readonly DependencyProperty ResourcePathProperty = PropertyHelper<Image>.Register(
            o => o.ResourcePath, string.Empty,
            (self, e) => {
                // A null or empty path leaves the current texture in place. A load failure, such
                // as an unknown resource name, is swallowed and also leaves it unchanged.
                if (e.HasNewValue && !string.IsNullOrEmpty(e.NewValue))
                    try {
                        var bitmap = new System.Drawing.Bitmap(
                        System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(e.NewValue)
                        );
                        self.Texture = MGL.CreateTextureObject(bitmap);
                    } catch { }
            }
        );

        public static readonly DependencyProperty SourceProperty = PropertyHelper<Image>.Register(
            o => o.Source, null,
            (self, e) => {
                // Assigning null does not clear Texture. Only a non-null image replaces it.
                if (e.HasNewValue && e.NewValue != null) {
                    var bitmap = ImageWpfToGDI(e.NewValue);
                    self.Texture = MGL.CreateTextureObject(bitmap);
                }
            }
        );
        #endregion
        #region methods

        /// <summary>
        /// Converts a WPF image into a GDI+ bitmap by encoding it as PNG into memory and decoding
        /// the bytes back.
        /// </summary>
        static System.Drawing.Bitmap ImageWpfToGDI(ImageSource image) {
            var stream = new MemoryStream();
            var encoder = new PngBitmapEncoder {
                Frames = { BitmapFrame.Create(image as BitmapSource) },
            };
            encoder.Save(stream);
            stream.Flush();
            // The encoder leaves the position at the end of the data, so it is rewound before
            // decoding.
            stream.Position = 0;
            return System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
        }

        #endregion

        public MGL.ITextureObject Texture {
            get { return (MGL.ITextureObject)GetValue(TextureProperty); }
            set { SetValue(TextureProperty, value); }
        }

        public string ResourcePath {
            get { return (string)GetValue(ResourcePathProperty); }
            set { SetValue(ResourcePathProperty, value); }
        }

        public ImageSource Source {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        internal override double BottomUpHeight {
            // An explicit Height wins. Otherwise the texture's pixel height is used, and 0 is used
            // with no texture. For example, with Height unset and a 64x32 texture, this returns
            // 32.
            get { return Height ?? ((Texture != null) ? Texture.ImageSize.Y : 0); }
        }


        internal override double BottomUpWidth {
            get { return Width ?? ((Texture != null) ? Texture.ImageSize.X : 0); }
        }

        protected override System.Windows.Freezable CreateInstanceCore() {
            return new Image();
        }

        protected override void RenderControl(ISceneContext sc) {
            // Nothing is drawn until a texture is present.
            if (Texture == null)
                return;
            using (var state = sc.Push()) {
                using (Texture.Bind()) {
                    // White is set as the draw color before the textured quad is emitted.
                    state.Color = Color.White;
                    var w = (float)ActualWidth;
                    var h = (float)ActualHeight;
                    // The corners map the full texture onto the control's actual size: (0,0) takes
                    // UV (0,0), (0,h) takes (0,1), (w,h) takes (1,1) and (w,0) takes (1,0).
                    PointUV3f[] points = {
                            new PointUV3f(new Point3f(0,0,0),new Point2f(0,0)),
                            new PointUV3f(new Point3f(0,h,0),new Point2f(0,1)),
                            new PointUV3f(new Point3f(w,h,0),new Point2f(1,1)),
                            new PointUV3f(new Point3f(w,0,0),new Point2f(1,0)),
                        };
                    MGL.DrawArrays(GLPrimType.Quads, points);
                }
            }
        }
    }
}
