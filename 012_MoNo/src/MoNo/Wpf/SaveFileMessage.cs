using System;

namespace MoNo.Wpf
{
    /// <summary>
    /// Asks for a file name to save to; the response is the chosen path.
    /// </summary>
    [Serializable]
    public class SaveFileMessage : FileMessage
    {
    }
}
