namespace Cult
{
    /// <summary>
    /// Glossary and detail category; Neutral, Allied and Hostile also serve as the relation.
    /// </summary>
    public enum ECategoryEntry
    {
        Action,
        Neutral,
        Allied,
        Hostile,
        Resource,
        Upgrade,
        VR_Machines,
        VR_People,
        Unlock,
        Skill,
        DestructibleObject,
        Facility
    }
}
