/*
 * Static file helpers for level data: listing subfolders, reading every JSON file in a folder,
 * loading and saving one JSON file, checking names and copying a folder tree. A missing folder
 * gives an empty list and a missing file gives null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Quavitec.LevelCompiler
{
    public class FileManager
    {

        internal static List<string> GetSubFolders(string parentFolderPath)
        {
            if (Directory.Exists(parentFolderPath))
            {
                return Directory.GetDirectories(parentFolderPath).ToList();
            }
            else
            {
                return new List<string>();
            }
        }

        internal static List<string> GetFolderJsonFiles(string parentFolderPath)
        {
            if (Directory.Exists(parentFolderPath))
            {
                // Returns file contents, not paths, in the order Directory.GetFiles gives, so a
                // result can't be traced back to its file name.
                return Directory.GetFiles(parentFolderPath, "*.json").Select(jf => File.ReadAllText(jf)).ToList();
            }
            else
            {
                return new List<string>();
            }
        }

        internal static string LoadJsonFile(string filename)
        {
            if (File.Exists(filename))
                return File.ReadAllText(filename);
            else
                return null;
        }

        internal static void SaveJsonFile(string savePath, string json)
        {
            var fileDirectory = Path.GetDirectoryName(savePath);
            // Creates any missing parent folders first, since WriteAllText does not; an existing
            // file is overwritten.
            if (!Directory.Exists(fileDirectory))
                Directory.CreateDirectory(fileDirectory);
            File.WriteAllText(savePath, json);
        }

        public static bool IsValidFileName(string fileName)
        {
            // Null, empty, or any character the platform forbids in file names fails; for example
            // "a/b" fails.
            return !string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Each destination path is made by replacing SourcePath in the found path, the folder tree
        /// is created before files are copied, and existing destination files are overwritten.
        /// </summary>
        internal static void CopyDirectory(string SourcePath, string DestinationPath)
        {
            if (!Directory.Exists(DestinationPath))
            {
                Directory.CreateDirectory(DestinationPath);
            }

            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(SourcePath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dirPath.Replace(SourcePath, DestinationPath));

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(SourcePath, "*.*", SearchOption.AllDirectories))
                File.Copy(newPath, newPath.Replace(SourcePath, DestinationPath), true);
        }

    }
}
