/*
 * Grants a bonus when a person walks into this pickup's trigger after a short grace period, then
 * plays an optional particle and destroys the pickup. The bonus is either faith or money for the
 * collector's cult, or an area heal. Awake records the spawn time that OnTriggerEnter checks,
 * Collect does the payout and the removal, and CustomUpdate keeps the pickup spinning while it
 * waits.
 */
using System;
using UnityEngine;

namespace Cult
{
    public class CollectableObject : Building {

        [Serializable]
        public enum Bonus
        {
    		Faith,
    		Money,
    		Experience,
    		Health,
    		Pack 
        }
        /// <summary>
        /// Chooses the branch Collect runs: only Pack reads the pack_ fields, and the other kinds
        /// read amountIfNotPack.
        /// </summary>
        public Bonus bonus;

    	public float amountIfNotPack = 50f;
    	public float pack_moneyAmount;
    	public float pack_faithAmount;
    	public float pack_experienceAmount;
    	public float pack_healthAmount;


    	public GameObject OnCollectParticle;

    	public float minTimeOfLifeToCollect = 1f;
    	internal float MinDistanceToCollect = 3f;
    	
    	/// <summary>
    	/// OnTriggerEnter measures the grace period from this time. A pickup spawned at time 10
    	/// with the default of 1 can be taken from time 11.
    	/// </summary>
    	float timeAwaken;

    	void Awake(){
    		timeAwaken = CGC.time;
    		BuildingType = BuildingTypeDescriptor.TypesOfBuildings.CollectableObject; base.Awake();
    	}

    	void Start ()
    	{
    	}

    	void OnTriggerEnter(Collider other) {
    	   

    		if (CGC.time - timeAwaken >= minTimeOfLifeToCollect) {
    			if (other.GetComponent<PersonObject> () != null) {
    				Collect(other.GetComponent<PersonObject>());
    			}
    		}
    	}

    	public void Collect(OnMapObject collector)
    	{
    	    PersonObject collectingPerson = collector as PersonObject;
    	    switch (bonus) {

                case Bonus.Faith:
                    // The float amount is cast to int, which drops any fraction, so 50.9 adds 50.
                    collector.Cult.cultObject.Faith += (int)amountIfNotPack;
                    break;
                case Bonus.Money:
                    collector.Cult.cultObject.Money += (int)amountIfNotPack;
    	            break;

                case Bonus.Experience:
                    break;
                case Bonus.Health:
                    var healEffect =
                        Instantiate(GameFlowController.i.PrefabsManager.AbilitiesEffects.AreaHeal, transform.position, Quaternion.identity)
                        .GetComponent<AreaEffect>();
                    healEffect.Initialize(            
                             0.1f, 20f, amountIfNotPack, collectingPerson, false);
                    break;
                case Bonus.Pack:
                    // A pack spawns a heal only when it carries health, but it always adds its
                    // faith and money, even when those are zero.
                    if(pack_healthAmount > 0){
                        var healPackEffect = 
                            Instantiate(GameFlowController.i.PrefabsManager.AbilitiesEffects.AreaHeal, transform.position, Quaternion.identity)                       
                            .GetComponent<AreaEffect>();
                        healPackEffect.Initialize(            
                            0.1f, 20f, pack_healthAmount, collectingPerson, false);
                    }
                        collector.Cult.cultObject.Faith += (int)pack_faithAmount;
                        collector.Cult.cultObject.Money += (int)pack_moneyAmount;
                    break;
                default:
    	            break;
    	    }

            if (OnCollectParticle)
            {
                Instantiate(OnCollectParticle, transform.position, Quaternion.identity);
            }
    		
    		Destroy(gameObject);
        }

    	public override void CustomUpdate () {
            // Turns the pickup 3 degrees about Y on each call, so its spin rate follows how often
            // CustomUpdate runs.
            transform.rotation *= Quaternion.Euler(0, 3, 0);
    	    
        }

        public override bool IsDead()
        {
            // Always reports alive to anything that checks IsDead.
            return false;
        }
    }
}
