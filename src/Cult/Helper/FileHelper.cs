/*
 * Wraps System.IO calls for writing and reading text and bytes, and for checking, copying and
 * clearing files and folders. ReadAllText and ReadAllBytes catch any exception, log it as a
 * warning and return null. The other members let System.IO exceptions reach the caller. JsonHelper
 * reads and writes its .json files through these methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cult.Helper
{
    public static class FileHelper
    {
        public enum ECopyDirectoryOptions
        {
            None,
            CopySubdirectories,
        }

        public static void SaveFile(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }

        public static string ReadAllText(string path)
        {
            string result = null;
            try
            {
                result = File.ReadAllText(path);
            }
            catch (Exception error)
            {
                Debug.LogWarning(error);
            }

            return result;
        }

        public static byte[] ReadAllBytes(string path)
        {
            byte[] result = null;
            try
            {
                result = File.ReadAllBytes(path);
            }
            catch (Exception error)
            {
                Debug.LogWarning(error);
            }

            return result;
        }

        public static bool FileExists(string name)
        {
            return File.Exists(name);
        }

        /// <summary>
        /// Deletes every file and, recursively, every subfolder, but keeps the folder itself.
        /// </summary>
        public static void RemoveAllFilesFrom(string path)
        {
            DirectoryInfo di = new DirectoryInfo(path);
            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                dir.Delete(true);
            }
        }

        public static void CopyFile(string sourceFilePath, string destFilePath)
        {
            File.Copy(sourceFilePath, destFilePath);
        }

        public static void CopyDirectory(string sourceDirName, string destDirName, ECopyDirectoryOptions copyOption )
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    $"Source directory does not exist or could not be found: {sourceDirName}");
            }

            // The subfolder list is taken before the destination is created, so a destination made
            // directly inside the source is not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                // Overwrite is off, so a file already present at the destination throws
                // IOException and stops the copy.
                file.CopyTo(tempPath, false);
            }

            // With None only the top-level files are copied. The option is passed down the
            // recursion, so with CopySubdirectories every level recurses.
            if (copyOption == ECopyDirectoryOptions.CopySubdirectories)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    CopyDirectory(subdir.FullName, temppath, copyOption);
                }
            }
        }

        public static void CreateDirectory(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }

        public static string[] ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }
        /// <summary>
        /// StreamWriter replaces any existing file. As an async void method it returns to the
        /// caller at the first await, so the write may still be running and the caller cannot await
        /// it.
        /// </summary>
        public static async void SaveFileAsync(string path, string json)
        {
            using (TextWriter outputFile = new StreamWriter(path)) {
               await outputFile.WriteAsync(json);
            }
        }
    }
}
