/*
 * Waits in one-second real-time steps until CGC.i and its NetworkSceneLauncher exist and
 * readyToSectorInit is set. If OnWhichLevel has an entry for the current scene, it moves one
 * prophet onto this marker: Player1's, the neutral cult's or Player2's, depending on the owner.
 * The moved prophet gets a GuardPlaceStrategy and its fog revealer initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cult
{
    public class ProphetPlacement : Placement
    {
        public List<OnWhichLevels> OnWhichLevel;

        private IEnumerator Start()
        {
            while(CGC.i == null || ((!CGC.i.NetworkSceneLauncher || !CGC.i.NetworkSceneLauncher.readyToSectorInit)))
            {
                yield return new WaitForSecondsRealtime(1.0f);
            }
            
            // Candidates are every person flagged IsProphet; the owner decides which one is
            // picked.
            List<PersonObject> prophets = CGC.i.PersonManager.Persons.FindAll(x => x.IsProphet);
            PersonObject prophet = null;
            if(OnWhichLevel.Count > 0)
            {
                if(OnWhichLevel.Find(x=>x.levelName == CGC.i.mapSettings.sceneName)!=null)
                {
                    Placement.Owner newOwner = OnWhichLevel.Find(x => x.levelName == CGC.i.mapSettings.sceneName).owner;

                    // The scene's configured owner passes through SwitchOwnersIfNecesery first,
                    // and the returned owner picks the case.
                    switch (CGC.i.PlayersControler.SwitchOwnersIfNecesery(newOwner))
                    {
                        case Placement.Owner.localPlayer:
                            {
                                // Owner localPlayer is matched against Player1, not against
                                // localPlayer itself.
                                prophet = prophets.Find(x => x.Cult.player == CGC.i.PlayersControler.Player1);
                                if(prophet != null)
                                {
                                    CGC.i.PlayersControler.localPlayer.prophet = prophet;
                                }
                                OverrideTransform(prophet);
                                // Runs whenever localPlayer already has a prophet, even if none
                                // was found here.
                                if (CGC.i.PlayersControler.localPlayer.prophet != null)
                                    CGC.i.PersonManager.goToMyProphetPosition();
                                break;
                            }
                        case Placement.Owner.neutralPlayer:
                            {
                                prophet = prophets.Find(x => x.Cult == Cult.NeutralCult());
                                OverrideTransform(prophet);
                                break;
                            }
                        case Placement.Owner.enemyPlayer:
                            {
                                prophet = prophets.Find(x => x.Cult.player == CGC.i.PlayersControler.Player2);
                                OverrideTransform(prophet);
                                break;
                            }
                    }
                }
            }
           
            if (prophet)
            {
                prophet.person.ActiveStrategy = new GuardPlaceStrategy(prophet.person);
                prophet.InitializeFoWRevealerFromDescriptor();
            }
                // Set on every path once the wait ends, which releases LevelInitializer's wait.
                worksFinished = true;
        }

        private void OverrideTransform(PersonObject found)
        {
            if (!found) return;
            found.transform.position = this.transform.position;
            found.transform.rotation = this.transform.rotation ;
        }
    }
}
