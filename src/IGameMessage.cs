/// <summary>
/// A message sent up the hierarchy with GameMessage.SendMsgUp; marker only.
/// </summary>
public interface IGameMessage
{
}

/// <summary>
/// A component that handles game messages sent up to it; true means handled, stop sending.
/// </summary>
public interface IGameMessageHandler
{
    bool HandleMessage(IGameMessage msg);
}
