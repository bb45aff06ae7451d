/*
 * Names the framebuffer attachment points by their OpenGL values, so callers can pass them
 * straight through as a uint.
 */
namespace MoNo.OpenGL
{
    public enum GLAttachment : uint
    {
        /// <summary>color0 attachment point</summary>
        Color00 = 0x8CE0,
        Color01 = 0x8CE1,
        Color02 = 0x8CE2,
        Color03 = 0x8CE3,
        Color04 = 0x8CE4,
        Color05 = 0x8CE5,
        Color06 = 0x8CE6,
        Color07 = 0x8CE7,
        Color08 = 0x8CE8,
        Color09 = 0x8CE9,
        Color10 = 0x8CEA,
        Color11 = 0x8CEB,
        Color12 = 0x8CEC,
        Color13 = 0x8CED,
        Color14 = 0x8CEE,
        /// <summary>
        /// The color values run in sequence: ColorNN is 0x8CE0 + NN, so Color10 = 0x8CEA and
        /// Color15 = 0x8CEF.
        /// </summary>
        Color15 = 0x8CEF,
        /// <summary>attachment: depth</summary>
        Depth = 0x8D00,
        /// <summary>attachment: stencil</summary>
        Stencil = 0x8D20,
        /// <summary>attachment: depth and stencil</summary>
        DepthStencil = 0x821A,
    }
}
