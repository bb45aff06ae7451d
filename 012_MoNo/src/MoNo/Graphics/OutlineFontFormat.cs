/*
 * Glyph style passed as the format argument of wglUseFontOutlines.
 */
using System;

namespace MoNo.Graphics
{
    [Serializable]
    public enum OutlineFontFormat
    {
        Outline = 0,
        Filled = 1
    }
}
