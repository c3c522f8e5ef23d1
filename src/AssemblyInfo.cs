using System;
using System.Collections.Generic;

public enum Colors
{
    aqua,
    black,
    blue,
    brown,
    cyan,
    darkblue,
    fuchsia,
    green,
    grey,
    lightblue,
    lime,
    magenta,
    maroon,
    navy,
    olive,
    purple,
    red,
    silver,
    teal,
    white,
    yellow
}
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting
}
public enum EAchievement
{
    CompleteMission1,
    CompleteMission2,
    CompleteMission3,
    CompleteMission4,
    CompleteMission5,
    CompleteMission6,
    CompleteMission7,
    CompleteMission8,
    CompleteMission9,
    FirstFollower,
    ReachedPopulationLimit,
    HackedFirstBuilding,
    HackEnemyBuilding,
    DestroyEnemySanctuary,
    Cyberocultist,
    Neuromistic,
    Cryptolegislator,
    AmIAHereticNow,
    ProtectFibonacci,
    SubdueFibonacci,
    ResurrectInClones,
    ResurrectInFollowers,
    KillSmoothie,
    ShowMercySmoothie,
    KillHeretic,
    ShowMercyHeretic,
    AllowShereenToGo,
    ForbidShereenToGo,
    KillAllDrugDealers,
    KillAllBlasphemers,
    KillEachTypeOfUnit,
    Mission3WithoutPromotes,
    HackAllBuildings,
    FaithGenerated_10M,
    MoneyGathered_10M,
    FaithSpent_666k,
    MoneySpent_666k,
    PromotedFanatics_1k,
    PromotedPurifiers_500,
    PromotedPreachers_500,
    PromotedWorshipers_500,
    PromotedPenitents_300,
    PromotedMartyrs_300,
    PromotedAscendedOnes_100,
    KilledEnemies_250,
    KilledEnemies_1k,
    ConvertedCivilians_100,
    ConvertedCivilians_1k,
    ConvertedEnemies_125,
    ConvertedPissingCitizens_10
}
public enum ESkirmishSetting
{
    PlayerControl1,
    PlayerControl2,
    Difficulty1,
    Difficulty2,
    AiScenario1,
    AiScenario2,
    ScenarioChange1,
    ScenarioChange2,
    FOW,
    Map,
    Creed1,
    Creed2,
    SwitchSides
}
public enum EStats
{
    MoneyGathered,
    FaithGenerated,
    MoneySpent,
    FaithSpent,
    PromotedFanatics,
    PromotedPurifiers,
    PromotedPreachers,
    PromotedWorshipers,
    PromotedPenitents,
    PromotedMartyrs,
    PromotedAscendedOnes,
    KilledEnemies,
    ConvertedCivilians,
    ConvertedEnemies,
    ConvertedPissingCitizens
}
public interface ISavable
{
    string SavingID { get; set; }

    List<string> PrimitiveFields { get; }

    void Save(ES3File writer);

    void Load(ES3File reader);
}
public enum LensFlareTypes
{
    BloomAndFlare,
    Flare = 2,
    Bloom = 1
}
public enum RFX1_TextureShaderProperties
{
    _MainTex,
    _DistortTex,
    _Mask,
    _Cutout,
    _CutoutTex,
    _Bump,
    _BumpTex,
    _EmissionTex
}
public enum RFX4_TextureShaderProperties
{
    _MainTex,
    _DistortTex,
    _Mask,
    _Cutout,
    _CutoutTex,
    _Bump,
    _BumpTex,
    _EmissionTex
}
[Serializable]
public struct RangedFloat
{
    public float Min;
    public float Max;
}
public enum TelegramNetworkingMessage
{
    OnReceivedNewMessage,
    OnLeftChat,
    OnDisconnected,
    OnReceivedContactList,
    OnReceivedAuthCode,
    OnJoinedChat,
    OnConnected,
    OnAuthenticated
}
public enum UserReportingState
{
    Idle,
    CreatingUserReport,
    ShowingForm,
    SubmittingForm
}
