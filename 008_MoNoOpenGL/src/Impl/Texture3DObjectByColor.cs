namespace MoNo.OpenGL.Impl
{
    /// <summary>
    /// Four bytes per voxel, RGBA8.
    /// </summary>
    internal class Texture3DObjectByColor4b : Texture3DObject, MGL.ITexture3DObject<Color4b>
    {
        public Texture3DObjectByColor4b(Size3i size, Color4b[] image) : base(GLTextureType.RGBA8, size) { Image = image; }
        public Color4b[] Image { get; private set; }
    }


    /// <summary>
    /// Three bytes per voxel, RGB8.
    /// </summary>
    internal class Texture3DObjectByColor3b : Texture3DObject, MGL.ITexture3DObject<Color3b>
    {
        public Texture3DObjectByColor3b(Size3i size, Color3b[] image) : base(GLTextureType.RGB8, size) { Image = image; }
        public Color3b[] Image { get; private set; }
    }
}
