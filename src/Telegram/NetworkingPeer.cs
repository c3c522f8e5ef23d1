/*
 * Connects the protocol layer to the Unity scene. The constructor subscribes to TelegramListener
 * events. Each handler stores what later steps need, such as the phone code hash, the contact list
 * or the update state. It then broadcasts a named message that scene scripts receive as a method
 * of the same name through GameObject.SendMessage. The config response decides whether the scene
 * hears OnAuthenticated or OnConnected, and it is ignored while the recon flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using Telegram.TL;
using Telegram.TL.Auth;
using Telegram.TL.Channels;
using Telegram.TL.Contacts;
using Telegram.TL.Updates;
using UnityEngine;

namespace Telegram 
{
    internal class NetworkingPeer : TelegramPeer 
    {
        public NetworkingPeer(TelegramSettings settings) 
            : base(
                settings.ApiId, 
                settings.ApiHash,
                settings.SessionUserId,
                settings.ServerAddress,
                settings.ServerPort
            )
        {
            TelegramListener.ResponseConfig += OnResponseConfig;
            TelegramListener.ResponseUpdates += OnResponseUpdates;
            TelegramListener.Updates.ResponseState += OnResponseState;
            TelegramListener.Auth.ResponseSentCode += OnResponseSentCode;
            TelegramListener.Auth.ResponseAuthorization += OnResponseAuthorization;
            TelegramListener.Contacts.ResponseContacts += OnResponseContacts;
            TelegramListener.Updates.ResponseDifference += OnResponseDifference;
        }

        /// <summary>
        /// Left empty: readiness is reported later, from OnResponseConfig.
        /// </summary>
        public override void OnConnected(object obj)
        {
        }

        public override void OnDisconnected(object obj) 
        {
            base.OnDisconnected(obj);
            // The base class handles the disconnect first, and only then is the scene told.
            SendMonoMessage(TelegramNetworkingMessage.OnDisconnected);
        }

        public void OnException(System.Exception exception)
        {
            if (exception is System.InvalidOperationException) 
            {
                Debug.Log("InvalidOperationException: " + exception.Message);
            } else 
            {
                Debug.Log("Unknown exception: " + exception);
            }
        }

        public static void SendMonoMessage(TelegramNetworkingMessage methodString, params object[] parameters)
        {
            HashSet<GameObject> targets;
            // Uses the set cached by CacheSendMonoMessageTargets when there is one. Otherwise it
            // scans the scene on every call for objects with a component of
            // SendMonoMessageTargetType.
            if (TelegramNetwork.SendMonoMessageTargets != null)
            {
                targets = TelegramNetwork.SendMonoMessageTargets;
            } else 
            {
                targets = TelegramNetwork.FindGameObjectsWithComponent(TelegramNetwork.SendMonoMessageTargetType);
            }

            string methodName = methodString.ToString();
            // A single parameter is passed as it is, so receivers can take a TLMessage or a string
            // directly. Zero or several parameters are passed as the object array.
            object messageArgument = (parameters != null) && (parameters.Length == 1) ? parameters[0] : parameters;
            foreach (GameObject targetObject in targets) {
                // Unity's equality treats destroyed objects as null, so stale entries in a cached
                // set are skipped.
                if (targetObject != null) {
                    // DontRequireReceiver lets objects without a matching method ignore the
                    // message without an error.
                    targetObject.SendMessage(methodName, messageArgument, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void OnResponseSentCode(TLSentCode response) 
        {
            // The hash is kept in TelegramDatabase for the later sign-in step.
            TelegramDatabase.PhoneCodeHash = response.phone_code_hash;
            SendMonoMessage(TelegramNetworkingMessage.OnReceivedAuthCode);
        }

        private void OnResponseAuthorization(TLAuthorization response)
        {
            SendMonoMessage(TelegramNetworkingMessage.OnAuthenticated);
        }

        private void OnResponseContacts(TLContacts response) {
            // Replaces the contact list. GetType equality keeps only objects whose exact type is
            // TLUser, not subclasses.
            Users = new List<TLUser>(response.users.lists.Where(x => x.GetType() == typeof(TLUser)).Cast<TLUser>());

            SendMonoMessage(TelegramNetworkingMessage.OnReceivedContactList);
        }

        private void OnResponseDifference(TLDifference response) {
            // The state is stored so the next GetDifference continues from it. Only TLMessage
            // entries are broadcast.
            TelegramNetwork.state = response.state;
            foreach (TLAbsMessage m in response.new_messages.lists) {
                if (m is TLMessage) {
                    SendMonoMessage(TelegramNetworkingMessage.OnReceivedNewMessage, (TLMessage) m);
                }
            }
        }


        private void OnResponseConfig(TLConfig response) {
            if (recon) return;
            if (IsUserAuthorized()) {
                SendMonoMessage(TelegramNetworkingMessage.OnAuthenticated);                
            } else {            
                SendMonoMessage(TelegramNetworkingMessage.OnConnected);
            }
        }

        private void OnResponseUpdates(TLUpdates response) {
            // Every TLChat in the update produces OnLeftChat with its title if it has been left,
            // or OnJoinedChat with the chat object otherwise. Other chat kinds are skipped.
            foreach (TLAbsChat lf in response.chats.lists) {
                if (!(lf is TLChat)) continue;
                if (((TLChat) lf).left) {
                    SendMonoMessage(TelegramNetworkingMessage.OnLeftChat, ((TLChat)lf).title);
                } else {
                    SendMonoMessage(TelegramNetworkingMessage.OnJoinedChat, (TLChat) lf);
                }
            }
        }

        private void OnResponseState(TLState response) {
            TelegramNetwork.state = (TLState) response;
        }

    }
}
