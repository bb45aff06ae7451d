using System;
using System.Windows;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf
{
    /// <summary>
    /// A message box with an OK button; the sender continues once it is closed.
    /// </summary>
    [Serializable]
    public class InformationMessage : MessageBoxMessage, IMessage<Unit>
    {
        public InformationMessage(string text, MessageBoxImage image)
        {
            this.text = text;
            ButtonChoice = MessageBoxButton.OK;
            ImageKind = image;
            CaptionText = GetCaption(image);
        }

        public InformationMessage(string text) : this(text, MessageBoxImage.Information)
        {
        }
    }
}
