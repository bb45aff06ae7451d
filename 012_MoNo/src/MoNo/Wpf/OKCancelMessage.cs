using System;
using System.Windows;

namespace MoNo.Wpf
{
    /// <summary>
    /// A question with OK and Cancel; the response is true for OK.
    /// </summary>
    [Serializable]
    public class OKCancelMessage : MessageBoxMessage, IMessage<bool>
    {
        public OKCancelMessage(string text)
        {
            this.text = text;
            ButtonChoice = MessageBoxButton.OKCancel;
            ImageKind = MessageBoxImage.Question;
            CaptionText = GetCaption(MessageBoxImage.Question);
        }
    }
}
