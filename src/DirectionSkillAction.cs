/*
 * A MonoBehaviour with empty Start and Update, so adding it changes nothing.
 */
using UnityEngine;

public class DirectionSkillAction : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
