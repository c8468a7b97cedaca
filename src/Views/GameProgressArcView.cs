/*
 * Draws a half-circle progress arc made of pack segments, with pack logos and player pins placed
 * by progress, and lets the player drag to turn it. Each pack spans segmentAngle degrees, and
 * _angleOffset is the turn. An item is visible when its angle minus the offset lies between 0 and
 * 180 degrees. The pins cover the local player plus stored friends or bots; bots are created,
 * advanced by an hourly simulation and saved to PlayerSettings. UpdateViews places logos and pins
 * and passes each segment's end cosine and colour to the arc material.
 */
using System;
using System.Collections.Generic;
using Fillword.Utils;
using Fillwords.Models;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fillwords.Views
{
    public class GameProgressArcView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public GameObject packLogoPrefab;
        public GameObject playerProfilePinViewPrefab;

        [Space]
        public Color templatePackColor;
        public Sprite templatePackSprite;

        public float segmentAngle = 30;
        public float scrollSpeed = 1f;

        /// <summary>
        /// These arrays are sent to the shader and are sized for ten segments. Each angle entry is
        /// the cosine of where a segment ends on the arc.
        /// </summary>
        private readonly float[] _segmentAngles = new float[10];
        private readonly Color[] _segmentColors = new Color[10];
        private PacksInfo _packsInfo;

        private Image _gameProgressArcImage;
        /// <summary>
        /// The offset is in degrees; raising it moves everything toward 0° and brings later packs
        /// into view.
        /// </summary>
        private float _angleOffset;
        private RectTransform[] _packLogos;
        /// <summary>
        /// These are parallel lists: pin i sits at arc angle _playerProfilePinProgress[i] before
        /// the offset is applied.
        /// </summary>
        private List<RectTransform> _playerProfilePinViews = new List<RectTransform>();
        private List<float> _playerProfilePinProgress = new List<float>();

        private void Awake()
        {
            _packsInfo = Singleton<PacksInfo>.Instance;

            _gameProgressArcImage = GetComponent<Image>();
            _angleOffset = 0;

            // There is one slot per pack, plus a last slot for the template logo shown after the
            // final pack.
            _packLogos = new RectTransform[_packsInfo.PacksCount + 1];
            // Create packs logos
            for (int i = 0; i < _packsInfo.PacksCount; i++)
            {
                var packLogo = Instantiate(packLogoPrefab, Vector3.zero, Quaternion.identity).GetComponent<RectTransform>();
                packLogo.transform.SetParent(transform, false);
                // Moving each logo to first sibling renders it behind the arc's other children.
                packLogo.transform.SetAsFirstSibling();
                packLogo.gameObject.SetActive(false);
                packLogo.GetComponent<GameProgressArcPackLogoView>().UpdateView(i);

                _packLogos[i] = packLogo;
            }
            // Create template pack logo
            var templatePackLogo = Instantiate(packLogoPrefab, Vector3.zero, Quaternion.identity).GetComponent<RectTransform>();
            templatePackLogo.transform.SetParent(transform, false);
            templatePackLogo.transform.SetAsFirstSibling();
            templatePackLogo.gameObject.SetActive(false);
            templatePackLogo.GetComponent<GameProgressArcPackLogoView>().UpdateView(templatePackColor, templatePackSprite);

            _packLogos[_packLogos.Length - 1] = templatePackLogo;

            // Awake runs before OnEnable adds the pins, so this call lays out only the segments
            // and logos.
            UpdateViews();
        }

        private void OnEnable()
        {
            UpdatePlayerInfos();
        }

        /// <summary>
        /// Returns a new list that starts with initBotsList and is topped up with bots to
        /// Consts.MaxBotsCount. Each new bot gets a random speed from 60 to 149, an unused id from
        /// 0 to 19, and a score at a random level of a pack that no listed player occupies yet.
        /// </summary>
        private List<PlayerInfo> GenerateBots(List<PlayerInfo> initBotsList = null)
        {
            List<PlayerInfo> friendsInfoList = new List<PlayerInfo>();
            if (initBotsList != null)
            {
                friendsInfoList.AddRange(initBotsList);
            }

            // Generate other bots
            List<int> botIds = new List<int>();
            int[] packFriendsCount = new int[Singleton<PacksInfo>.Instance.PacksCount];
            for (int i = 0; i < friendsInfoList.Count; i++)
            {
                // Existing ids must parse as integers. Each player's pack is found from their
                // score.
                botIds.Add(int.Parse(friendsInfoList[i].id));
                packFriendsCount[Singleton<PacksInfo>.Instance.ScoreToLevelInfo(friendsInfoList[i].score).x]++;
            }

            while (friendsInfoList.Count < Consts.MaxBotsCount)
            {
                PlayerInfo botInfo = new PlayerInfo();
                botInfo.isBot = true;
                botInfo.speed = UnityEngine.Random.Range(60, 150);
                int botId = UnityEngine.Random.Range(0, 20);
                while (botIds.Contains(botId))
                {
                    // A taken id is skipped by stepping up and wrapping, so if 19 is taken the
                    // next try is 0.
                    botId = (botId + 1) % 20;
                }

                botIds.Add(botId);

                botInfo.id = botId.ToString();

                // Select the random pack to put bot to avoid situation when some pack have no any opponent avatars
                var levelInfo = new IntVector2();
                bool isPackTaken = true;
                while (isPackTaken)
                {
                    // It must be -3 because we don't count Special pack and 2 prev locked packs
                    levelInfo.x = UnityEngine.Random.Range(0, Singleton<PacksInfo>.Instance.PacksCount - 3);
                    levelInfo.y = UnityEngine.Random.Range(0, Singleton<PacksInfo>.Instance.packLevelsCount[levelInfo.x]);

                    // Any pack already holding a player is rejected, so each new bot lands in a
                    // pack that was empty before it.
                    isPackTaken = packFriendsCount[levelInfo.x] >= 1;
                }

                packFriendsCount[levelInfo.x]++;

                botInfo.score = Singleton<PacksInfo>.Instance.LevelInfoToScore(levelInfo);

                friendsInfoList.Add(botInfo);
            }

            return friendsInfoList;
        }

        /// <summary>
        /// Uses the stored friend list, or creates and stores bots when it is empty. A stored list
        /// whose first entry is a bot is advanced by simulation once at least a full hour has
        /// passed since the last run. The local player is then added and all pins are rebuilt.
        /// </summary>
        public void UpdatePlayerInfos()
        {
            var friendsInfoList = PlayerSettings.Instance.FriendsInfoList;
            if (friendsInfoList.Count == 0)
            {
                friendsInfoList = GenerateBots();
                PlayerSettings.Instance.FriendsInfoList = friendsInfoList;
                PlayerSettings.Instance.LastBotsSimulationDate = System.DateTime.Now;
            }
            else
            {
                if (friendsInfoList[0].isBot)
                {
                    var lastSimulationDate = PlayerSettings.Instance.LastBotsSimulationDate;
                    // Only whole hours count: 1 h 59 min gives 1, and under an hour skips the
                    // simulation and keeps the old date.
                    int hoursFromLastSimulation = (int) (DateTime.Now - lastSimulationDate).TotalHours;
                    if (hoursFromLastSimulation > 0)
                    {
                        // Simulation
                        var totalScore = Singleton<PacksInfo>.Instance.TotalScore();
                        // Walking backwards keeps RemoveAt from shifting entries that have not
                        // been visited yet.
                        for (int i = friendsInfoList.Count - 1; i >= 0; i--)
                        {
                            // Each bot gains a random amount of up to 3% of its score per elapsed
                            // hour. A score of 200 after 2 hours gives Range(0, 12), adding 0 to
                            // 11; a score of 0 never grows.
                            friendsInfoList[i].score +=
                                UnityEngine.Random.Range(0, Mathf.RoundToInt(3f * hoursFromLastSimulation * friendsInfoList[i].score / 100f));
                            if (friendsInfoList[i].score >= totalScore)
                            {
                                // Bots that reach or pass the total score are dropped and then
                                // replaced with new bots by GenerateBots.
                                friendsInfoList.RemoveAt(i);
                            }
                        }

                        friendsInfoList = GenerateBots(friendsInfoList);
                        // Resetting the date means the hours just simulated are not counted again.
                        PlayerSettings.Instance.LastBotsSimulationDate = System.DateTime.Now;
                        PlayerSettings.Instance.FriendsInfoList = friendsInfoList;
                    }
                }
            }

            var unlockedPackId = PlayerSettings.Instance.UnlockedPackId;
            var unlockedLevelId = PlayerSettings.Instance.UnlockedLevelId(unlockedPackId);

            // The local player is placed first with an empty id, in this copy only: the list was
            // stored before, and the stored list drops entries without an id.
            friendsInfoList.Insert(0, new PlayerInfo(string.Empty, Singleton<PacksInfo>.Instance.LevelInfoToScore(new IntVector2(unlockedPackId, unlockedLevelId)), false, 100));

            UpdatePlayersInfoViews(friendsInfoList);
        }

        /// <summary>
        /// Destroys the old pins and creates one per player in list order, recording each pin's arc
        /// angle. The non-bot entry with an empty id is the local player. It sets _angleOffset so
        /// its pin sits at 90°, the middle of the arc.
        /// </summary>
        private void UpdatePlayersInfoViews(List<PlayerInfo> playerInfos)
        {
            for (int i = 0; i < _playerProfilePinViews.Count; i++)
            {
                Destroy(_playerProfilePinViews[i].gameObject);
            }
            _playerProfilePinViews.Clear();
            _playerProfilePinProgress.Clear();

            for (int i = 0; i < playerInfos.Count; i++)
            {
                var playerInfo = playerInfos[i];
                var playerProfilePinView = Instantiate(playerProfilePinViewPrefab, Vector3.zero, Quaternion.identity).GetComponent<RectTransform>();
                playerProfilePinView.transform.SetParent(transform, false);
                playerProfilePinView.transform.SetAsFirstSibling();
                playerProfilePinView.gameObject.SetActive(false);
                _playerProfilePinViews.Add(playerProfilePinView);

                var levelInfo = Singleton<PacksInfo>.Instance.ScoreToLevelInfo(playerInfo.score);
                // A score at or past the total (pack -1) stands at the end of the last pack.
                if (levelInfo.x < 0)
                    levelInfo = new IntVector2(_packsInfo.PacksCount - 1, _packsInfo.packLevelsCount[_packsInfo.PacksCount - 1]);
                // The angle is the pack's start plus its share of levels: with segmentAngle 30,
                // pack 2 at level 5 of 10 gives 60 + 15 = 75. The Min keeps a level count past the
                // pack's size at the pack's end.
                var playerProgressAngle = segmentAngle * levelInfo.x + segmentAngle * Mathf.Min(1f, 1f * levelInfo.y / Singleton<PacksInfo>.Instance.packLevelsCount[levelInfo.x]);
                _playerProfilePinProgress.Add(playerProgressAngle);
                var pinView = playerProfilePinView.GetComponent<PlayerProfilePinView>();
                pinView.UpdateView(Singleton<PacksInfo>.Instance.packColors[levelInfo.x]);

                if (playerInfo.isBot)
                {
                    pinView.SetBotAvatar(Int32.Parse(playerInfo.id));
                }
                else
                {
                    if (string.IsNullOrEmpty(playerInfo.id))
                    {
                        _angleOffset = playerProgressAngle - 90;
                        pinView.LoadPlayerAvatar(null);
                    }
                    else
                    {
                        pinView.LoadPlayerAvatar(playerInfo.id);
                    }
                }
            }

            UpdateViews();
        }

        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public void OnPointerUp(PointerEventData eventData)
        {

        }

        /// <summary>
        /// Turns the arc by the drag length times scrollSpeed. A mostly horizontal drag turns it
        /// against the x direction. A mostly vertical drag follows y on the right half of the
        /// screen and is reversed on the left half.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            float dragSpeed = eventData.delta.magnitude * scrollSpeed;

            if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
            {
                dragSpeed *= -Mathf.Sign(eventData.delta.x);
            }
            else
            {
                dragSpeed *= Mathf.Sign(eventData.delta.y);

                if (eventData.position.x < Screen.width / 2f)
                    dragSpeed *= -1;
            }

            _angleOffset += dragSpeed;
            // The offset is clamped between -90, which puts pack 0's start at the middle of the
            // arc, and PacksCount × segmentAngle − 140. With 10 packs of 30°, the upper bound is
            // 160, which leaves the last pack's end at 140°.
            _angleOffset = Mathf.Min(
                                           Mathf.Max(-90,
                                               _angleOffset),
                                           _packsInfo.PacksCount * segmentAngle - 140);
            UpdateViews();
        }

        /// <summary>
        /// Hides every logo, then walks the packs plus the template slot one segmentAngle at a
        /// time. Along the way it emits shader segments and shows each logo whose start lies in
        /// 0..180°. Pins are shown only strictly inside 0..180°.
        /// </summary>
        private void UpdateViews()
        {
            if (_packLogos != null)
            {
                for (int i = 0; i < _packLogos.Length; i++)
                {
                    _packLogos[i].gameObject.SetActive(false);
                }

                var currentAngle = 0f;
                var shaderSegmentId = 0;
                for (int i = 0, packCount = _packsInfo.PacksCount; i < packCount + 1; i++)
                {
                    var totalPackAngle = currentAngle - _angleOffset;
                    // A pack that ends at or before 0°, starting at -segmentAngle or earlier, adds
                    // neither a segment nor a logo.
                    if (totalPackAngle > -segmentAngle)
                    {
                        // Shader segments
                        if (i < packCount)
                        {
                            // When the offset is negative, the arc before pack 0 is empty, so a
                            // clear segment fills it. With offset -30, pack 0 starts at 30°, and
                            // the clear segment ends at cos 30°.
                            if (i == 0 && _angleOffset < 0)
                            {
                                _segmentAngles[shaderSegmentId] =
                                    Mathf.Cos(Mathf.Abs(_angleOffset) * Mathf.Deg2Rad);
                                _segmentColors[shaderSegmentId] = Color.clear;
                                shaderSegmentId++;
                            }

                            // The segment end is clamped to 0..180° and stored as its cosine,
                            // which falls from 1 to -1 along the arc; an end at 90° gives 0.
                            _segmentAngles[shaderSegmentId] =
                                Mathf.Cos(Mathf.Max(Mathf.Min(totalPackAngle + segmentAngle, 180), 0f) *
                                          Mathf.Deg2Rad);
                            _segmentColors[shaderSegmentId] = _packsInfo.packColors[i];
                            shaderSegmentId++;
                        }

                        // Pack logos positions
                        if (totalPackAngle > 180)
                            break;
                        // The epsilon test lets a start at exactly 0° through.
                        if (totalPackAngle > 0 || Mathf.Abs(totalPackAngle) < Single.Epsilon)
                        {

                            // Logos sit on a circle of radius 725 around (750,0). A start at 0°
                            // lands at (25,0), and one at 90° at (750,725). Pins use radius 740.
                            var position = new Vector2(-725, 0);
                            position = Quaternion.Euler(0, 0, -totalPackAngle) * position;
                            _packLogos[i].anchoredPosition = position + new Vector2(750, 0);
                            _packLogos[i].gameObject.SetActive(true);
                        }
                    }

                    currentAngle += segmentAngle;
                }

                // Only the first shaderSegmentId entries belong to this frame; both arrays are
                // always sent whole.
                _gameProgressArcImage.material.SetInt("_segmentsCount", shaderSegmentId);
                _gameProgressArcImage.material.SetFloatArray("_segmentAngles", _segmentAngles);
                _gameProgressArcImage.material.SetColorArray("_segmentColors", _segmentColors);
            }

            for (int i = 0; i < _playerProfilePinViews.Count; i++)
            {
                var totalPinAngle = _playerProfilePinProgress[i] - _angleOffset;
                if (totalPinAngle > 0 && totalPinAngle < 180)
                {
                    _playerProfilePinViews[i].gameObject.SetActive(true);
                    var position = new Vector2(-740, 0);
                    position = Quaternion.Euler(0, 0, -totalPinAngle) * position;
                    _playerProfilePinViews[i].anchoredPosition = position + new Vector2(750, 0);
                }
                else
                {
                    _playerProfilePinViews[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
