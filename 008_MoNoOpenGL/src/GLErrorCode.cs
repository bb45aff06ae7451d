namespace MoNo.OpenGL
{
    /// <summary>
    /// Values reported by the error query; NoError is zero, so a zero result means nothing went
    /// wrong.
    /// </summary>
    public enum GLErrorCode : uint
    {
        /// <summary>no error</summary>
        NoError = 0,
        /// <summary>enum arg out of range</summary>
        InvalidEnum = 0x0500,
        /// <summary>numeric arg out of range</summary>
        InvalidValue = 0x0501,
        /// <summary>operation illegal in current state</summary>
        InvalidOperation = 0x0502,
        /// <summary>command would cause a stack overflow</summary>
        StackOverflow = 0x0503,
        /// <summary>command would cause a stack underflow</summary>
        StackUnderflow = 0x0504,
        /// <summary>insufficient memory to finish the command</summary>
        OutOfMemory = 0x0505,
    }
}
