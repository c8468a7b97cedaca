// Stand-in for the Google Play Games plugin's saved games (GooglePlayGames.BasicApi.SavedGame): the Play Games service is not rebuilt; saved games are kept in memory.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public struct Builder
        {
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public class SavedGameClient : ISavedGameClient
    {
        /// <summary>
        /// Host/test hook: the saved games' data by file name, kept for the whole process.
        /// </summary>
        public static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        private class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }

            // Succeeds without reading anything, and ignores source and resolutionStrategy, which
            // the plugin uses to choose cache or network and to settle conflicting copies.
            completedCallback(SavedGameRequestStatus.Success, new Metadata {Filename = filename});
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // updateForMetadata is ignored; the plugin applies its description, played time and
            // cover image changes together with the data.
            Files[metadata.Filename] = updatedBinaryData;
            Debug.Log("[PlayGames] save " + metadata.Filename + ": " + Encoding.UTF8.GetString(updatedBinaryData));
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}
