/*
 * Makes a group of persons near this object join the local player's cult once another non-neutral
 * person comes close. Start records every person within 40 units on layer 16 as the group. Update
 * checks once per second of CGC.time, and on the first newcomer that is neither in the group nor
 * neutral, it converts the whole group and deactivates the object.
 */
using Cult;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UnitsGroupJoinsCult : MonoBehaviour
    {
        public OnWhichLevels onWhichLevel;
        internal List<PersonObject> cultistGroup;
        bool canWork;
        float lastTime;

        private void Start()
        {
            // On other scenes the object is deactivated. Start still finishes, but Update no
            // longer runs.
            if (onWhichLevel.levelName != CGC.i.mapSettings.sceneName) {
                gameObject.SetActive(false);
            }

            RaycastHit[] visibleUnits = Physics.SphereCastAll(transform.position, 40, Vector3.up, 0f, 1 << 16);
            cultistGroup = new List<PersonObject>();

            foreach (RaycastHit hit in visibleUnits)
            {
                if (hit.collider.GetComponent<PersonObject>() != null)
                {
                    cultistGroup.Add(hit.collider.GetComponent<PersonObject>());
                }
            }

            canWork = true;
            lastTime = CGC.time;
        }

        private void Update()
        {
            if (!canWork)
            {
                return;
            }

            if (CGC.time - lastTime < 1)
            {
                return;
            }

            lastTime = CGC.time;

            RaycastHit[] visibleUnits = Physics.SphereCastAll(transform.position, 40, Vector3.up, 0f, 1 << 16);
            foreach (RaycastHit hit in visibleUnits)
            {
                // Any non-neutral cult triggers the join, whether the local player's or an
                // enemy's.
                if (hit.collider.GetComponent<PersonObject>() != null
                    && !cultistGroup.Contains(hit.collider.GetComponent<PersonObject>())
                    && hit.collider.GetComponent<PersonObject>().Cult != Cult.NeutralCult())
                {
                    CultistsJoin();
                    gameObject.SetActive(false);
                    return;
                }
            }

            return;
        }
        
        private void CultistsJoin() {
            foreach (PersonObject cultist in cultistGroup)
            {
                cultist.ForceInstantConvert(CGC.i.PlayersControler.localPlayer.Cult, true, false);
            }
        }

    }
}
