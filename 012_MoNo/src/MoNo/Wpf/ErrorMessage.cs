using System;
using System.Windows;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf
{
    /// <summary>
    /// An error box; the caption is the given one, or "Error" with None. Being an
    /// InformationMessage, it is shown by the information handler.
    /// </summary>
    [Serializable]
    public class ErrorMessage : InformationMessage
    {
        public ErrorMessage(string text, FSharpOption<string> caption) : base(text, MessageBoxImage.Error)
        {
            if (caption != null)
            {
                CaptionText = caption.Value;
            }
        }
    }
}
