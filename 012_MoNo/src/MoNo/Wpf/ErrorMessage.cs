using System;
using System.Windows;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf
{
    /// <summary>
    /// An error box with an OK button; the caption is the given one, or "Error" with None.
    /// </summary>
    [Serializable]
    public class ErrorMessage : MessageBoxMessage, IMessage<Unit>
    {
        public ErrorMessage(string text, FSharpOption<string> caption)
        {
            this.text = text;
            ButtonChoice = MessageBoxButton.OK;
            ImageKind = MessageBoxImage.Error;
            CaptionText = caption != null ? caption.Value : GetCaption(MessageBoxImage.Error);
        }
    }
}
