/*
 * Marks one map region for the game. On Start it registers itself with the person manager and the
 * map controller, adds its own ColorChangeableObject to colorChangebleObjects and caches its world
 * bounds from a collider. Its Cult comes from the assigned sector's current owner, or is the
 * neutral cult when no sector is set. Conquer hands the previous owner to each person listed in
 * PersonsInArea.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Cult
{
    public class BoundPoint : MonoBehaviour
    {
        public List<PersonObject> PersonsInArea = new List<PersonObject>();
        public Sector sector;
        public Color DirectionalLightWhenEnemy = Color.green;
        public Color DirectionalLightWhenNeutral = Color.white;
        public Color DirectionalLightWhenLocal = Color.magenta;

        internal Cult Cult => sector != null ? sector.CurrentCultOwner : Cult.NeutralCult();

        internal PlayersControler.TeamColor currentColorOwner;

        internal List<ColorChangeableObject>
            colorChangebleObjects = new List<ColorChangeableObject>();

        internal List<GameObject> controlPoints;
        internal GameObject objForBakingLightmaps;
        public Bounds bounds;
        internal Image uiRegionImage;

        int HowManyNeighBoursShouldIGetIntoAccount = 4;

        void Awake()
        {
            // Awake runs before any Start, so controlPoints already exists by the time other
            // components' Start methods run.
            controlPoints = new List<GameObject>();
        }

        void Start()
        {
            colorChangebleObjects.Add(GetComponent<ColorChangeableObject>());
            CGC.i.PersonManager.BoundPoints.Add(this);
            CGC.i.MapControler.AddBoundPoint(this);
            // MeshCollider is itself a Collider, so the second branch only catches other collider
            // types.
            if (GetComponent<MeshCollider>() != null)
                bounds = GetComponent<MeshCollider>().bounds;
            else if (GetComponent<Collider>() != null)
                bounds = GetComponent<Collider>().bounds;
            else
            {
                UnityEngine.Debug.LogWarning("Boundpoint o nazwie : " + name + " - nie ma collidera!");
                // With no collider, the bounds become a zero-size box at the world origin.
                bounds = new Bounds(Vector3.zero, Vector3.zero);
            }
        }

        public void Conquer(Cult lastOwner)
        {
            foreach (var person in PersonsInArea)
            {
                // The Equals(null) test also catches Unity objects that were destroyed but are
                // still in the list, because UnityEngine.Object overrides equality.
                if (person != null && !person.Equals(null))
                {
                    person.UpdateSectorModifier(lastOwner);
                }
                else
                {
                    Debug.LogError("Person is null in PersonsInArea - BoundPoint: " + person);
                }
            }
        }
    }
}
