// Handler types of CommunicationHandler's events.
public delegate void PrivateRaceRequestHandler(CommunicationPacket packet);
/// <summary>
/// Only this handler passes a value beside the packet: a pin string.
/// </summary>
public delegate void PrivateRaceReadyHandler(CommunicationPacket packet, string pin);
public delegate void PrivateRaceDeniedHandler(CommunicationPacket packet);
public delegate void PrivateRaceAcceptedHandler(CommunicationPacket packet);
public delegate void PrivateRaceCancelledHandler(CommunicationPacket packet);
public delegate void FriendAddedHandler(CommunicationPacket packet);
public delegate void RepPointAddedHandler(CommunicationPacket packet);
public delegate void RepPointRemovedHandler(CommunicationPacket packet);
public delegate void GoodRaceHandler(CommunicationPacket packet);
/// <summary>
/// This handler takes no packet. It gets the player id, an int status and an online flag as
/// separate arguments.
/// </summary>
public delegate void FriendStatusHandler(string playerId, int status, bool isOnline);
public delegate void BusyHandler(CommunicationPacket packet);
public delegate void IncorrectComboHandler(CommunicationPacket packet);
public delegate void PrivateChatReceivedHandler(CommunicationPacket packet);
public delegate void NotAFriendHandler(CommunicationPacket packet);
/// <summary>
/// The two chat connection handlers, this one and the disconnected one, take no arguments.
/// </summary>
public delegate void ChatConnectedHandler();
public delegate void ChatDisconnectedHandler();
