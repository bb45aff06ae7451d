namespace MoNo.OpenGL.Impl
{
    internal class Texture3DObjectByFloat : Texture3DObject, MGL.ITexture3DObject<float>
    {
        /// <summary>
        /// Fixed single-channel 32-bit float format.
        /// </summary>
        public Texture3DObjectByFloat(Size3i size, float[] image) : base(GLTextureType.Red32F, size) { Image = image; }
        public float[] Image { get; private set; }
    }
}
