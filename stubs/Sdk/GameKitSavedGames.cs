// Stand-in for Game Center saved games, reached through Stan's Assets IOS Native GameKit (namespace
// SA.IOSNative.GameKit): the platform's cloud, which cannot be had. A saved game is a named slot of bytes kept
// in a file, <cloud>/<name>, where <cloud> is $GAME_CLOUD_DIR or, when that is unset, a folder beside the save
// folder (Application.persistentDataPath) named after it with "-cloud". Two save folders given one
// $GAME_CLOUD_DIR are two devices of the same player. Only the signed-in player (Social.localUser) reaches the
// cloud; a load answers a couple of frames later, as the service does.
using System;
using System.IO;
using SA.Common.Models;
using UnityEngine;
using UnityStandIn;

namespace SA.IOSNative.GameKit
{
    public class GK_SavedGameResult : Result
    {
        public GK_SavedGameResult(byte[] data) { Data = data; }

        public GK_SavedGameResult(Error error) : base(error) { }

        public byte[] Data { get; }
    }

    public static class GK_SavedGames
    {
        static string SlotPath(string name)
        {
            string cloud = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
            if (string.IsNullOrEmpty(cloud))
                cloud = Application.persistentDataPath.TrimEnd('/', '\\') + "-cloud";
            return Path.Combine(cloud, name);
        }

        /// <summary>Writes the slot over any earlier one; nothing is written when signed out.</summary>
        public static void Save(string name, byte[] data)
        {
            Result result;
            if (!Social.localUser.authenticated)
            {
                result = new Result(new Error("not signed in"));
            }
            else
            {
                string path = SlotPath(name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, data);
                result = new Result();
            }
            Debug.Log("[GameKit] save game " + name + ": " + (result.IsSucceeded ? data.Length + " bytes" : result.Error.Message));
        }

        /// <summary>Answers with the slot as it is now; fails when signed out or when nothing was saved under that name.</summary>
        public static void Load(string name, Action<GK_SavedGameResult> callback)
        {
            string path = SlotPath(name);
            GK_SavedGameResult result;
            if (!Social.localUser.authenticated)
                result = new GK_SavedGameResult(new Error("not signed in"));
            else if (!File.Exists(path))
                result = new GK_SavedGameResult(new Error("no saved game " + name));
            else
                result = new GK_SavedGameResult(File.ReadAllBytes(path));
            Debug.Log("[GameKit] load game " + name + ": " + (result.IsSucceeded ? result.Data.Length + " bytes" : result.Error.Message));
            SdkRunner.Post(() => callback?.Invoke(result));
        }
    }
}
