/*
 * Decides whether the running build counts as a pirate version. IsPirateVersion returns true when
 * fakePirateVersion forces it, and false when checking is off or the build is not marked as Steam.
 * Otherwise it scans the game's root folder for certain file name patterns and compares the MD5
 * hashes of two files with stored values. In Awake it registers itself with the GameFlowController
 * on the same object.
 */
using System.Security.Cryptography;
using System.IO;
using System;
using UnityEngine;

public class PirateVersionController : MonoBehaviour
{
    public bool shouldCheckPirateVersion = false;
    public bool isSteamVersion = false;
    public bool fakePirateVersion = false;

    private void Awake()
    {
        // Requires a GameFlowController on the same object.
        GetComponent<Cult.GameFlowController>().pirateVersionController = this;
    }

    public bool IsPirateVersion()
    {
        // The fake flag is checked first, so it wins even when checking is switched off.
        if (fakePirateVersion)
            return true;
        if (!shouldCheckPirateVersion)
            return false;
        if(isSteamVersion)
            return checkSteamVersion();
        return false;
    }
    private bool CheckMD5()
    {
        // Points to the folder one level above the data folder.
        string rootFolder = Application.dataPath + "/../";
        string[][] filesMD5s = new string[][]
        {
            new string[] { "Deep Blue.exe", "91-e9-84-b4-54-ca-73-ce-4c-60-97-5b-e2-d3-08-0e" },
            new string[]{ "steam_api.dll", "a3-ee-e0-df-77-b6-58-fc-94-23-1c-94-e5-11-cc-e0" }
        };
        for (int i = 0; i < filesMD5s.Length; i++)
        {
            using (var md5 = MD5.Create())
            {
                try
                {
                    using (var stream = File.OpenRead(rootFolder + filesMD5s[i][0]))
                    {
                        // BitConverter writes dash-separated upper-case hex; lowering it matches
                        // the stored form.
                        string hash = BitConverter.ToString(md5.ComputeHash(stream)).ToLower();
                        Debug.Log("calculated md5 for " + filesMD5s[i][0] + " " + hash);
                        if(filesMD5s[i][1] != hash)
                        {
                            Debug.LogError("MD5 chcecksum is wrong for " + filesMD5s[i][0]);
                            // The first mismatch returns at once, so later files are not hashed.
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    // If a file cannot be read, the check reports false rather than a mismatch.
                    return false;
                }
            }
        }
        return false;
    }
    private bool checkSteamVersion()
    {
        string rootFolder = Application.dataPath + "/../";
        // A .txt file only counts when steam_appid.txt is absent.
        if (System.IO.Directory.GetFiles(rootFolder, "*.txt").Length > 0 && !File.Exists(rootFolder + "steam_appid.txt"))
        {
            return true;
        }
        if (System.IO.Directory.GetFiles(rootFolder, "*.co*").Length > 0)
        {
            return true;
        }
        if (System.IO.Directory.GetFiles(rootFolder, "*SteamEmu.*").Length > 0)
        {
            return true;
        }
        if (System.IO.Directory.GetFiles(rootFolder, "cert.bin").Length > 0)
        {
            return true;
        }
        if(System.IO.Directory.GetFiles(rootFolder, "unins000.*").Length > 0)
        {
            return true;
        }
        // The hash check runs last, after the file name checks.
        if (CheckMD5())
        {
            return true;
        }
        return false;
    }
}
