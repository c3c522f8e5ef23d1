/*
 * Scripts an assassination. activate freezes and locks the local prophet, walks the fallin and the
 * assassin to spotPlace and locks the fallin's selection, and Update then waits for the two to
 * meet. When they meet both die, the explosion is spawned where the assassin stands, and finished
 * is raised for other code to read.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class FallinAssassinationJob : Job
    {
        [Required]
        public OnMapObject fallin;
        [Required]
        public OnMapObject assassin;
        [Required]
        public GameObject spotPlace;
        [Required]
        public GameObject explosionParticle;
        internal bool finished = false;
        public float meetRange = 5;

        private PersonObject _assassinPobj;
        private PersonObject _fallinPobj;

        public override void activate()
        {
            base.activate();
            // If any of the four references is missing, nothing is set up and _jobStarted stays
            // false, so Update never runs the ending.
            if (fallin != null && assassin != null && spotPlace != null && explosionParticle != null)
            {
                PersonObject prophetPOB = CGC.i.PlayersControler.localPlayer.prophet;
                prophetPOB.person.ActiveStrategy = new StandStrategy(prophetPOB.person);
                prophetPOB.forceLockedSelection = true;
                _assassinPobj = assassin as PersonObject;
                _fallinPobj = fallin as PersonObject;
                _fallinPobj.canResurrect = false;
                _assassinPobj.MovementCommander.EnableMovement();
                _assassinPobj.person.OrderStrategy = new MoveToPositionStrategy(_assassinPobj.person, spotPlace.transform.position);
                _fallinPobj.MovementCommander.EnableMovement();                
                _fallinPobj.person.OrderStrategy = new MoveToPositionStrategy(_fallinPobj.person, spotPlace.transform.position);                
                _fallinPobj.forceLockedSelection = true;
                _jobStarted = true;
            }
            
        }

        private void Update()
        {
            if (_jobStarted)
            {
                // Comparing squared lengths avoids a square root: with meetRange 5, the pair meets
                // once their distance is under 5 units (squared, under 25). A destroyed assassin
                // also ends the wait; in that case only the fallin dies and no explosion is
                // spawned.
                if(_assassinPobj == null || (_assassinPobj.transform.position - _fallinPobj.transform.position).sqrMagnitude < meetRange*meetRange)
                {
                    // Clearing the flag first makes this block run only once.
                    _jobStarted = false;
                    _fallinPobj.Die();
                    if (_assassinPobj != null)
                    {
                        _assassinPobj.Die();
                        Instantiate(explosionParticle, _assassinPobj.transform.position, Quaternion.identity);
                    }
                    finished = true;
                }                
            }
        }

    }
}
