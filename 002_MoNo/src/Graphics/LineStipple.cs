namespace MoNo.Graphics
{
    /// <summary>
    /// Each value is a 16-bit pattern in which each set bit draws one step of the line.
    /// </summary>
    public enum LineStipple : ushort
    {
        /// <summary>
        /// 実線（____）
        /// </summary>
        Solid = 0xffff,
        /// <summary>
        /// 破線 (_ _ _)
        /// </summary>
        Dash = 0x00ff,
        /// <summary>
        /// 破線 (__ _ __)
        /// </summary>
        Dash2 = 0x0f0f,
        /// <summary>
        /// 点線 (._._._)
        /// </summary>
        Dot = 0x5555,
    }
}
