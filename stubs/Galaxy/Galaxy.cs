// Plain stand-in for the GOG Galaxy SDK (Galaxy.Api) and its GogGalaxyManager sample script: Galaxy can't be had here, so
// GogGalaxyManager.IsInitialized() is false, GalaxyInstance calls throw GalaxyInstance.Error, and listeners are never called.
using System;

public class GogGalaxyManager : UnityEngine.MonoBehaviour
{
    public static bool IsInitialized()
    {
        return false;
    }
}

namespace Galaxy.Api
{
    public class GalaxyID
    {
        public ulong id;

        public override string ToString()
        {
            return id.ToString();
        }
    }

    public static class GalaxyInstance
    {
        public class Error : Exception
        {
            public Error(string message) : base(message)
            {
            }
        }

        public static IUser User()
        {
            throw new Error("Galaxy is not initialized");
        }

        public static IStats Stats()
        {
            throw new Error("Galaxy is not initialized");
        }
    }

    public abstract class IUser
    {
        public abstract bool SignedIn();

        public abstract void SignIn();

        public abstract GalaxyID GetGalaxyID();
    }

    public abstract class IStats
    {
        public abstract void RequestUserStatsAndAchievements();

        public abstract void GetAchievement(string name, ref bool unlocked, ref uint unlockTime);

        public abstract void SetAchievement(string name);

        public abstract int GetStatInt(string name);

        public abstract void SetStatInt(string name, int value);

        public abstract void StoreStatsAndAchievements();

        public abstract void ResetStatsAndAchievements();
    }

    public abstract class IAuthListener : IDisposable
    {
        public enum FailureReason
        {
            FAILURE_REASON_UNDEFINED,
            FAILURE_REASON_GALAXY_SERVICE_NOT_AVAILABLE,
            FAILURE_REASON_NO_CONNECTION,
        }

        public abstract void OnAuthSuccess();

        public abstract void OnAuthFailure(FailureReason failureReason);

        public abstract void OnAuthLost();

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// The SDK's global listener registers itself with the listener registrar when it is
    /// constructed; this one registers nowhere, which is why its callbacks never fire.
    /// </summary>
    public abstract class GlobalAuthListener : IAuthListener
    {
    }

    public abstract class IUserStatsAndAchievementsRetrieveListener : IDisposable
    {
        public enum FailureReason
        {
            FAILURE_REASON_UNDEFINED,
            FAILURE_REASON_CONNECTION_FAILURE,
        }

        public abstract void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID);

        public abstract void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason);

        public virtual void Dispose()
        {
        }
    }

    public abstract class GlobalUserStatsAndAchievementsRetrieveListener : IUserStatsAndAchievementsRetrieveListener
    {
    }
}
