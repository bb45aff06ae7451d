namespace MoNo.OpenGL
{
    /// <summary>Degined in Glut</summary>
    public enum GLStrokeFont : uint
    {
        /// <summary>
        /// Font selectors understood by StrokeFont.GetFont; other values have no font.
        /// </summary>
        Roman = 0,
        MonoRoman = 1,
    }
}
