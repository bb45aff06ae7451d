/*
 * Flag-based dialog positions, where zero means centre, and a handler contract that answers one
 * message type with a session continuation.
 */
using System;
using MoNo;

namespace MoNo.Wpf
{
    [Serializable]
    [Flags]
    public enum DialogLocations {
        Center = 0,
        Top    = 1,
        Bottom = 1 << 1,
        Left   = 1 << 2,
        Right  = 1 << 3
    }

    public interface IMessageHandler {
        Type MessageType { get; }
        MoNo.Cont<MoNo.ISession, object> Handle(object message);
    }
}
