// Plain stand-in for the Telegram TL client library (Telegram.TL data classes, TelegramPeer, TelegramRequest, TelegramListener,
// TelegramDatabase, Telegram.Core): no Telegram server can be reached here, so a connection attempt fails, the peer stays
// disconnected, requests are dropped and no response event is ever raised.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Telegram.TL;

namespace Telegram.Core
{
    public enum ConnectionTransport
    {
        Tcp,
        Http,
    }
}

namespace Telegram.TL
{
    public abstract class TLObject
    {
    }

    public class TLVector<T> : TLObject
    {
        public List<T> lists = new List<T>();
    }

    public abstract class TLAbsBool : TLObject
    {
    }

    public class TLConfig : TLObject
    {
    }

    public abstract class TLAbsUser : TLObject
    {
    }

    public class TLUser : TLAbsUser
    {
        public int id;
        public string first_name;
        public string last_name;
    }

    public abstract class TLAbsChat : TLObject
    {
    }

    public class TLChat : TLAbsChat
    {
        public int id;
        public string title;
        public bool left;
    }

    public abstract class TLAbsPeer : TLObject
    {
    }

    public class TLPeerUser : TLAbsPeer
    {
        public int user_id;
    }

    public abstract class TLAbsMessage : TLObject
    {
    }

    public class TLMessage : TLAbsMessage
    {
        public int? from_id;
        public TLAbsPeer to_id;
        public string message;
    }

    public abstract class TLAbsUpdates : TLObject
    {
    }

    public class TLUpdates : TLAbsUpdates
    {
        public TLVector<TLAbsChat> chats = new TLVector<TLAbsChat>();
    }

    public abstract class TLAbsChatInvite : TLObject
    {
    }

    public class TLChatInviteAlready : TLAbsChatInvite
    {
        public TLAbsChat chat;
    }

    public abstract class TLAbsInputPeer : TLObject
    {
    }

    public class TLInputPeerUser : TLAbsInputPeer
    {
        public int user_id;
        public long access_hash;

        public TLInputPeerUser(int userId, long accessHash)
        {
            user_id = userId;
            access_hash = accessHash;
        }
    }

    public class TLInputPeerChat : TLAbsInputPeer
    {
        public int chat_id;

        public TLInputPeerChat(int chatId)
        {
            chat_id = chatId;
        }
    }

    public abstract class TLAbsInputFile : TLObject
    {
    }

    public class TLInputFile : TLAbsInputFile
    {
        public string name;
    }

    public abstract class TLAbsInputMedia : TLObject
    {
    }

    public class TLInputMediaUploadedPhoto : TLAbsInputMedia
    {
        public TLAbsInputFile file;
        public string caption;
    }
}

namespace Telegram.TL.Auth
{
    public class TLSentCode : TLObject
    {
        public string phone_code_hash;
    }

    public class TLAuthorization : TLObject
    {
    }
}

namespace Telegram.TL.Contacts
{
    public class TLContacts : TLObject
    {
        public TLVector<TLAbsUser> users = new TLVector<TLAbsUser>();
    }
}

namespace Telegram.TL.Updates
{
    public class TLState : TLObject
    {
        public int pts;
        public int qts;
        public int date;
    }

    public class TLDifference : TLObject
    {
        public TLVector<TLAbsMessage> new_messages = new TLVector<TLAbsMessage>();
        public TLState state;
    }
}

namespace Telegram.TL.Messages
{
    public abstract class TLAbsMessages : TLObject
    {
    }

    public class TLMessages : TLAbsMessages
    {
        public TLVector<TLAbsMessage> messages = new TLVector<TLAbsMessage>();
    }

    public class TLMessagesSlice : TLAbsMessages
    {
        public TLVector<TLAbsMessage> messages = new TLVector<TLAbsMessage>();
    }
}

namespace Telegram.TL.Channels
{
}

namespace Telegram.TL.Upload
{
}

namespace Telegram
{
    public static class TelegramDatabase
    {
        public static string PhoneCodeHash;
    }

    // Response events; with no server nothing ever raises them.
    public static class TelegramListener
    {
        public static event Action<TLConfig> ResponseConfig;
        public static event Action<TLUpdates> ResponseUpdates;

        public static class Updates
        {
            public static event Action<Telegram.TL.Updates.TLState> ResponseState;
            public static event Action<Telegram.TL.Updates.TLDifference> ResponseDifference;
        }

        public static class Auth
        {
            public static event Action<Telegram.TL.Auth.TLSentCode> ResponseSentCode;
            public static event Action<Telegram.TL.Auth.TLAuthorization> ResponseAuthorization;
        }

        public static class Contacts
        {
            public static event Action<Telegram.TL.Contacts.TLContacts> ResponseContacts;
        }
    }

    // Requests need a connected peer; there never is one, so each request is logged and dropped, and its callback never runs.
    public static class TelegramRequest
    {
        internal static void Drop(string request)
        {
            Debug.LogWarning("Telegram request " + request + " dropped: not connected");
        }

        public static void SendMessage(int userId, string message, Action<TLAbsUpdates> callback, Action<Exception> onError)
        {
            Drop("SendMessage");
        }

        public static void GetContactList()
        {
            Drop("GetContactList");
        }

        public static void CheckChatInvite(string hash, Action<TLAbsChatInvite> callback, Action<Exception> onError)
        {
            Drop("CheckChatInvite");
        }

        public static void Join(string hash, Action<TLObject> callback)
        {
            Drop("Join");
        }

        public static class Updates
        {
            public static void GetState()
            {
                Drop("Updates.GetState");
            }

            public static void GetDifference(int pts, int date, int qts)
            {
                Drop("Updates.GetDifference");
            }
        }

        public static class Messages
        {
            public static void GetHistory(TLAbsInputPeer peer, int offsetId, int offsetDate, int addOffset, int limit, int maxId, int minId, Action<Telegram.TL.Messages.TLAbsMessages> callback)
            {
                Drop("Messages.GetHistory");
            }

            public static void SendMedia(TLAbsInputPeer peer, TLAbsInputMedia media, Action<TLAbsUpdates> callback)
            {
                Drop("Messages.SendMedia");
            }
        }

        public static class Upload
        {
            // Returns the input-file record the upload would refer to; the parts are never sent.
            public static TLAbsInputFile SaveFile(string name, StreamReader reader, Action<TLAbsBool> callback)
            {
                reader.Dispose();
                Drop("Upload.SaveFile");
                return new TLInputFile { name = name };
            }
        }
    }

    public class TelegramPeer
    {
        public enum ConnectionState
        {
            Disconnected,
            PingSend,
            Connected,
            Disconnecting,
        }

        public static TLUser User;

        public int ApiId;
        public string ApiHash;
        public string SessionUserId;
        public string ServerAddress;
        public int ServerPort;

        public ConnectionState connectionState = ConnectionState.Disconnected;
        // True while reconnecting after a lost connection.
        public bool recon;
        public List<TLUser> Users = new List<TLUser>();

        public TelegramPeer(int apiId, string apiHash, string sessionUserId, string serverAddress, int serverPort)
        {
            ApiId = apiId;
            ApiHash = apiHash;
            SessionUserId = sessionUserId;
            ServerAddress = serverAddress;
            ServerPort = serverPort;
        }

        public bool IsUserAuthorized()
        {
            return false;
        }

        public virtual void OnConnected(object obj)
        {
        }

        public virtual void OnDisconnected(object obj)
        {
            connectionState = ConnectionState.Disconnected;
        }

        // Acts on the requested state: a connect attempt fails at once, a disconnect completes at once.
        public void DoWork()
        {
            if (connectionState == ConnectionState.PingSend)
            {
                connectionState = ConnectionState.Disconnected;
                Debug.LogWarning("Telegram: can't connect to " + ServerAddress + ":" + ServerPort + ", no server can be reached");
                OnDisconnected("Connection failed");
            }
            else if (connectionState == ConnectionState.Disconnecting)
            {
                connectionState = ConnectionState.Disconnected;
                OnDisconnected("Disconnected");
            }
        }

        // No responses arrive, so the queue is always empty.
        public void ProcessQueueResponse()
        {
        }
    }
}
