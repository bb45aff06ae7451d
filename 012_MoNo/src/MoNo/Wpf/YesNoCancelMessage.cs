using System;
using System.Windows;
using Microsoft.FSharp.Core;

namespace MoNo.Wpf
{
    /// <summary>
    /// A question with Yes, No and Cancel; the response is Some true, Some false or None.
    /// </summary>
    [Serializable]
    public class YesNoCancelMessage : MessageBoxMessage, IMessage<FSharpOption<bool>>
    {
        public YesNoCancelMessage(string text)
        {
            this.text = text;
            ButtonChoice = MessageBoxButton.YesNoCancel;
            ImageKind = MessageBoxImage.Question;
            CaptionText = GetCaption(MessageBoxImage.Question);
        }
    }
}
