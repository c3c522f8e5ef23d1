// Plain stand-in for the Apex Utility AI library's UtilityAIComponent: each running client is ticked from the frame loop at its interval, asks the GameObject's IContextProvider for a context and runs its AI once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Apex.AI.Components
{
    /// <summary>
    /// Holds one client per AI named in aiNames (an AI name or id, as set in the editor or by the
    /// host). The clients are made at first use (the clients property or the first frame) and
    /// start running; they pause while the component is disabled and resume when it is enabled.
    /// </summary>
    public class UtilityAIComponent : MonoBehaviour
    {
        public List<string> aiNames = new List<string>();
        public float interval = 1f;

        private UtilityAIClient[] _clients;

        public IUtilityAIClient[] clients
        {
            get
            {
                CreateClients();
                return _clients;
            }
        }

        private void CreateClients()
        {
            if (_clients != null)
            {
                return;
            }

            IContextProvider provider = GetComponent<IContextProvider>();
            if (provider == null)
            {
                throw new InvalidOperationException(name + ": UtilityAIComponent needs an IContextProvider component on its GameObject.");
            }

            _clients = new UtilityAIClient[aiNames.Count];
            for (int i = 0; i < aiNames.Count; i++)
            {
                Guid id;
                IUtilityAI ai = Guid.TryParse(aiNames[i], out id) ? AIManager.GetAI(id) : AIManager.GetAI(aiNames[i]);
                if (ai == null)
                {
                    throw new InvalidOperationException(name + ": no AI named or with id '" + aiNames[i] + "' is loaded.");
                }

                _clients[i] = new UtilityAIClient(ai, provider, interval);
                _clients[i].Start();
                if (!enabled)
                {
                    _clients[i].Pause();
                }
            }
        }

        private void OnEnable()
        {
            if (_clients != null)
            {
                foreach (UtilityAIClient client in _clients)
                {
                    client.Resume();
                }
            }
        }

        private void OnDisable()
        {
            if (_clients != null)
            {
                foreach (UtilityAIClient client in _clients)
                {
                    client.Pause();
                }
            }
        }

        private void Update()
        {
            foreach (UtilityAIClient client in clients)
            {
                client.Tick(Time.time);
            }
        }
    }
}
