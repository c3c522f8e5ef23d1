namespace Cult
{
    /// <summary>
    /// Unit types: citizens, cult units, police and story heroes. Sheets name them by these names.
    /// </summary>
    public enum EPersonType
    {
        None,
        Unknown,
        ModelCitizen,
        WomanCitizen,
        Worshiper,
        Preacher,
        Priest,
        Confessor,
        GodsWarrior,
        Turret,
        ScanningDrone,
        Cyberdog,
        Hacker,
        Healer,
        Purifier,
        Martyr,
        Penitent,
        DefenderOfFaith,
        WarMachine,
        AscendedOne,
        Converter,
        Phreak,
        Dealer,
        StoryDealer,
        Heretic,
        StoryHeretic,
        Security,
        PoliceGuard,
        PoliceShooter,
        PoliceDrone,
        CorporationCEO,
        Prophet,
        Eljon,
        ElionAtStart,
        Falin,
        FalinAtStart,
        FalinResurrected,
        Shirin
    }
}
