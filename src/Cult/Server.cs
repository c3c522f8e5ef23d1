/*
 * Wraps Photon PUN calls and registers itself on CGC in Awake. The static role checks treat the
 * master client as the server and every other client as a client. Instantiate forwards to
 * PhotonNetwork, so spawned objects are network-synced. Run sets the active flag only on the
 * master client, and RareDataSync loops while that flag is set, syncing persons from PersonManager
 * five at a time with a 15-second wait after each batch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Cult 
{
    public class Server : Photon.PunBehaviour
    {

        bool _isServerActive;

        void Awake()
        {
            CGC.i.server = this;
        }

        public static bool IsServer
        {
            get { return PhotonNetwork.isMasterClient; }
        }

        public static bool IsClient
        {
            get { return !PhotonNetwork.isMasterClient; }
        }

        public static bool IsOffline
        {
            get { return PhotonNetwork.offlineMode; }
        }

        /// <summary>
        /// Create object that will be automatically synced
        /// </summary>
        public static GameObject Instantiate(string particleName, Vector3 position, Quaternion rotation = new Quaternion(), byte group = 0)
        {
            return PhotonNetwork.Instantiate(particleName, position, rotation, group);
        }

        public void Run()
        {
            if (IsServer)
            {
                _isServerActive = true;
            }
        }

        /// <summary>
        /// Synchronize a pack of five persons every 15 seconds
        /// </summary>
        IEnumerator RareDataSync()
        {
            // Round-robin cursor into PersonManager.Persons that carries over between batches.
            int persons_ind = 0;

            while (_isServerActive)
            {
                for (int i = 0; i < 5; ++i)
                {
                    // The index wraps before use. With 3 persons, the five calls sync 0, 1, 2, 0,
                    // 1, and the next batch starts at 2.
                    if (persons_ind >= CGC.i.PersonManager.Persons.Count)
                        persons_ind = 0;

                    // With no persons, the sync is skipped, but the loop still waits 15 seconds
                    // before checking again.
                    if (CGC.i.PersonManager.Persons.Count > 0)
                        CGC.i.PersonManager.Persons[persons_ind].GetComponent<PersonObject>().SyncPerson();

                    persons_ind++;
                }

                yield return new WaitForSeconds(15f);
            }
        }

        internal void DisconnectAll()
        {
            PhotonNetwork.LeaveRoom(true);
        }
    }
}
