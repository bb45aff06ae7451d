using System;
using System.Windows;

namespace MoNo.Wpf
{
    /// <summary>
    /// A question with Yes and No; the response is true for Yes.
    /// </summary>
    [Serializable]
    public class YesNoMessage : MessageBoxMessage, IMessage<bool>
    {
        public YesNoMessage(string text)
        {
            this.text = text;
            ButtonChoice = MessageBoxButton.YesNo;
            ImageKind = MessageBoxImage.Question;
            CaptionText = GetCaption(MessageBoxImage.Question);
        }
    }
}
