/*
 * OpenGL render modes: normal drawing, selection or feedback.
 */
namespace MoNo.OpenGL
{
    public enum GLRenderMode : uint
    {
        Render = 0x1C00, 
        Select = 0x1C02,
        Feedback = 0x1C01
    }
}
