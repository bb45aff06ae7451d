using System;

namespace MoNo.Wpf
{
    /// <summary>
    /// Marks a message sent through a Messenger; TResponse is the value its handler continues with.
    /// </summary>
    public interface IMessage<TResponse>
    {
    }
}
