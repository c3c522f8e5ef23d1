/*
 * Converts the enemy cult's believers to the local player's cult, one index per frame. activate
 * first switches every PersonObjectInitializer whose level owner is enemyPlayer over to
 * localPlayer, then picks the enemy player and starts the loop. Update handles one index per frame
 * until the index passes 0. Prophets and units listed in exceptions keep their cult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class EnemiesJoinCultJob : Job
    {
        private Cult _localCult;
        private Player _enemyPlayer;
        private int _index = 0;
        public List<OnMapObject> exceptions = new List<OnMapObject>();
        public override void activate()
        {
            base.activate();
            PersonObjectInitializer[] scriptsInitializers = FindObjectsOfType<PersonObjectInitializer>();
            foreach (var personObjectInitializer in scriptsInitializers)
            {
                if (personObjectInitializer.onWhichLevel.owner == Placement.Owner.enemyPlayer)
                {
                    personObjectInitializer.onWhichLevel.owner = Placement.Owner.localPlayer;
                }
            }

            // The enemy is the first player, in players order, whose cult is neither the neutral
            // cult nor the local one.
            _localCult = CGC.i.PlayersControler.localPlayer.Cult;            
            _enemyPlayer = CGC.i.PlayersControler.players.ToList().Find((x) => {
                return x.Cult != Cult.NeutralCult() && x.Cult != _localCult;
            });
            // _index starts at the list count, one past the last believer, so the first Update's
            // bounds check fails and conversion begins on the next frame with the last believer.
            _index = _enemyPlayer.Cult.belivers.Count;
            _jobStarted = true;
        }

        private void Update()
        {
            if (_jobStarted)
            {
                if (_index < _enemyPlayer.Cult.belivers.Count && (_enemyPlayer.Cult.belivers[_index].IsProphet == false))
                {
                    // When exceptions is null nobody is converted, though the index still steps
                    // down each frame.
                    if(exceptions != null)                    
                        if (exceptions.Contains(_enemyPlayer.Cult.belivers[_index]) == false)
                        {                                                        
                            _enemyPlayer.Cult.belivers[_index].ForceInstantConvert(_localCult, false, false);                        
                        }                    
                }
                // Walks backwards because converting can take a believer out of the list; stops
                // once index 0 has been handled.
                _index--;
                if(_index < 0)
                {
                    _jobStarted = false;
                }
            }

            
        }
    }
}
