// Stand-in for the Google Play Games plugin (GooglePlayGames): the Play Games service is not rebuilt; sign-in succeeds and saved games are kept in memory (SavedGameClient.Files).
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        private bool _authenticated;
        private readonly SavedGameClient _savedGameClient = new SavedGameClient();

        static PlayGamesPlatform()
        {
            // A restarted app is signed out again; the saved games stay, as in the cloud.
            Engine.Resetting += () => _instance = null;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static void Activate()
        {
            Debug.Log("[PlayGames] activate");
        }

        public void Authenticate(Action<bool> callback)
        {
            _authenticated = true;
            Debug.Log("[PlayGames] sign in");
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public ISavedGameClient SavedGame
        {
            get { return _savedGameClient; }
        }
    }
}
