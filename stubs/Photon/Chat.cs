// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): an in-process chat service that this process is
// alone on. Answers reach the listener only inside Service(), as with the real client; a private message
// comes back to its sender, as the real service does; a friend is online only if connected to this service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized, ConnectingToNameServer, ConnectedToNameServer, Authenticating, Authenticated,
        ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0, Online = 2, Playing = 6;
    }

    public class AuthenticationValues
    {
        public string UserId { get; set; }
        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public interface IChatClientListener
    {
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatClient
    {
        static readonly List<ChatClient> Connected = new List<ChatClient>();
        readonly IChatClientListener listener;
        List<Action> queue = new List<Action>();
        int status;

        /// <summary>
        /// The protocol argument is ignored in this stub; the real ChatClient uses it to pick the
        /// transport it connects with.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp) { this.listener = listener; }

        public ChatState State { get; private set; }
        public string UserId { get; private set; }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        /// <summary>
        /// appId and appVersion are ignored here, so any values connect; the real client sends them
        /// to the name server to authenticate.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected) return false;
            UserId = authValues != null ? authValues.UserId : null;
            State = ChatState.ConnectingToNameServer;
            queue.Add(() =>
            {
                Step(ChatState.ConnectedToNameServer);
                Step(ChatState.Authenticating);
                queue.Add(() =>
                {
                    Step(ChatState.Authenticated);
                    Step(ChatState.ConnectingToFrontEnd);
                    Step(ChatState.ConnectedToFrontEnd);
                    Connected.Add(this);
                    listener.OnConnected();
                });
            });
            return true;
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            State = ChatState.Disconnecting;
            Connected.Remove(this);
            queue.Clear();
            queue.Add(() =>
            {
                Step(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        // Delivers the service's answers that arrived since the last call.
        public void Service()
        {
            var now = queue;
            queue = new List<Action>();
            foreach (var a in now) a();
        }

        public bool Subscribe(string[] channels)
        {
            if (!CanChat || channels == null) return false;
            var results = new bool[channels.Length];
            for (int i = 0; i < results.Length; i++) results[i] = true;
            queue.Add(() => listener.OnSubscribed(channels, results));
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat || channels == null) return false;
            queue.Add(() => listener.OnUnsubscribed(channels));
            return true;
        }

        /// <summary>
        /// The status is only stored here, where AddFriends in this process reads it; the real
        /// client sends it to the service, which passes it on to the player's friends.
        /// </summary>
        public bool SetOnlineStatus(int status)
        {
            if (CanChat) this.status = status;
            return CanChat;
        }

        // The status of each friend who is connected follows (here only this player can be).
        public bool AddFriends(string[] friends)
        {
            if (!CanChat || friends == null) return false;
            foreach (var c in Connected.Where(c => Array.IndexOf(friends, c.UserId) >= 0))
                queue.Add(() => listener.OnStatusUpdate(c.UserId, c.status, false, null));
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(target)) return false;
            UnityEngine.Debug.Log("chat service: private message to " + target + ": " + message);   // the service's log
            string sender = UserId, channel = UserId + ":" + target;
            queue.Add(() => listener.OnPrivateMessage(sender, message, channel));
            return true;
        }

        void Step(ChatState s)
        {
            State = s;
            listener.OnChatStateChange(s);
        }
    }
}
