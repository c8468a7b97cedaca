/*
 * Pack progress badge with icon, title, percentage and radial progress, used on the main menu and
 * in the final dialog. Each frame it polls the first touch and, when a short hold lands on this
 * object, starts a game with the player's unlocked pack. SetupView draws a pack instantly,
 * PlayProgressAnimation animates the ring through RadialProgressView, and PlaySwitchPackAnimation
 * runs a DOTween sequence that swaps to the next pack midway, spawns sparks and calls back at the
 * end. In the final dialog the title and percentage text are hidden whenever the object is
 * enabled.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fillwords.Controllers;
using Fillwords.Models;
using Fillword.Models.Pool;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fillwords.Views.Packs
{
    public class PackProgressView : MonoBehaviour
    {
        public enum PackProgressViewType
        {
            MainMenu,
            FinalDialog
        }
        
        /// <summary>
        /// Chooses behaviour on enable: FinalDialog starts in the simple view with text hidden.
        /// </summary>
        public PackProgressViewType viewType;
        public RadialProgressView radialProgressView;
        public Text progessValueText;
        public Text packTitleText;
        public Image packIconBackgroundImage;
        public Image packIconImage;

        /// <summary>
        /// Time.timeSinceLevelLoad when a touch began on this object; -1 means no touch is being
        /// tracked.
        /// </summary>
        private float _touchTimestamp = -1f;
        
        #region LifeCycle

        private void OnEnable()
        {
            if (viewType == PackProgressViewType.FinalDialog)
            {
                // Zero duration hides the texts at once.
                SwitchToSimpleView(0f);
            }
        }
        
        private void Update()
        {
            CheckTouch();
        }
                
        #endregion
        
        #region Public
        
        #region Events

        /// <summary>
        /// Touch polling runs regardless of viewType.
        /// </summary>
        private void CheckTouch()
        {
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                
                var pointerEventData = new PointerEventData(EventSystem.current)
                {
                    position = touch.position,
                };

                var raycastResults = new List<RaycastResult>();
                
                // Raycasts every UI object under the first touch.
                EventSystem.current.RaycastAll(pointerEventData, raycastResults);
                
                var isRaycastFindMe = false;
                
                for (var i = 0; i < raycastResults.Count; i++)
                {
                    // Only a hit on this exact object counts; hits on its children do not.
                    if (raycastResults[i].gameObject == gameObject)
                    {
                        isRaycastFindMe = true;
                        break;
                    }
                }

                if (!isRaycastFindMe)
                {
                    // A touch anywhere else cancels tracking, so a finger sliding off the badge
                    // never triggers.
                    _touchTimestamp = -1f;
                    
                    return;
                }
                
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        
                        _touchTimestamp = Time.timeSinceLevelLoad;
                        break;
                    // Lifting the finger resets tracking; a tap that ends without a stationary
                    // frame starts nothing.
                    case TouchPhase.Ended:
                        
                        _touchTimestamp = -1f;
                        break;
                    // Movement keeps the timestamp, so a touch that moves then stops can still
                    // trigger.
                    case TouchPhase.Moved:
                        
                        break;
                    case TouchPhase.Stationary:
                        
                        if (_touchTimestamp < 0f)
                        {
                            break;
                        }

                        // Triggers on the first stationary frame within 0.3 s of Began, e.g. began
                        // at 4.0, still at 4.2 starts the game; after 0.3 s the hold is ignored
                        // and the timestamp stays set.
                        if (Time.timeSinceLevelLoad - _touchTimestamp < 0.3f)
                        {
                            _touchTimestamp = -1f;
                            
                            // Plays the furthest unlocked pack, not the one drawn on the badge.
                            PlayerSettings.Instance.LastActivePackId = PlayerSettings.Instance.UnlockedPackId;
                            
                            Singleton<RouterController>.Instance.ShowGameView(() =>
                            {
                                Singleton<GameController>.Instance.StartGame(false);   
                            });
                        }
                        break;
                    case TouchPhase.Canceled:
                        
                        _touchTimestamp = -1f;
                        break;
                    default:
                        
                        // Any phase outside the five listed throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        
        #endregion

        public void SetupView(int packId, float progressValue)
        {
            // packId indexes packColors, packIconSprites and PackTitle and must be in range for
            // all three.
            var packColor = Singleton<PacksInfo>.Instance.packColors[packId];
            
            packIconBackgroundImage.color = packColor;
            packIconImage.sprite = Singleton<PacksInfo>.Instance.packIconSprites[packId];
            // Sets the ring without animation and calls no completion.
            radialProgressView.SetProgressValue(progressValue);

            packTitleText.text = Singleton<PacksInfo>.Instance.PackTitle(packId);
        }
        
        public void PlayProgressAnimation(float toProgress, Action onComplete, float speed = 10f, float maxDuration = 1f)
        {
            // speed is seconds per full unit of progress and maxDuration caps the animation
            // length.
            radialProgressView.SetProgressValue(toProgress, onComplete, true, speed, maxDuration);
        }

        public void PlaySwitchPackAnimation(int nextPackId, float nextPackProgress, float duration, Action onComplete)
        {
            // Order: icon grows to 1.5 over 1 s; it shrinks to 0 over 0.3 s, then the next pack is
            // drawn and its sound is scheduled 0.5 s later; the icon grows back to 1.5 with
            // OutQuart and sparks fire; finally it settles to 1 while ring and title fade back in.
            DOTween.Sequence()
                .Append(packIconImage.transform.DOScale(1.5f, 1f))
                .Append(packIconImage.transform.DOScale(0f, 0.3f).OnComplete(() =>
                {
                    SetupView(nextPackId, nextPackProgress);
                    
                    DOTween.Sequence().InsertCallback(0.5f, () =>
                    {
                        Singleton<SoundController>.Instance.PlayLevelProgressNextPackFinishSound(); 
                    });
                }))
                .Insert(0f, radialProgressView.CanvasGroup.DOFade(0f, 0.3f))
                .Insert(0f, packTitleText.DOFade(0f, 0.3f))
                .Append(packIconImage.transform.DOScale(1.5f, 0.7f).SetDelay(0.3f).SetEase(Ease.OutQuart)
                    .OnComplete(() =>
                    {
                        SpawnSparks();
                    }))
                .Append(DOTween.Sequence()
                    .Append(packIconImage.transform.DOScale(1f, 0.3f))
                    .Insert(0f, radialProgressView.CanvasGroup.DOFade(1f, 0.3f))
                    .Insert(0f, packTitleText.DOFade(1f, 0.3f)))
                .OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }

                });
        }

        public void SpawnSparks()
        {
            // Pooled effect is parented to the icon so it follows it.
            var sparksEffect = Singleton<GameObjectPool>.Instance.Get(GameObjectPoolType.LargeSparksEffect, packIconImage.transform);
            sparksEffect.transform.position = packIconImage.transform.position;
            
            // The effect goes back to the pool after 1 s.
            DOTween.Sequence().InsertCallback(1f, () =>
            {
                Singleton<GameObjectPool>.Instance.Release(sparksEffect);
            });
        }
        
        /// <summary>
        /// Fades the title and percentage text out while the icon and ring stay visible.
        /// </summary>
        public void SwitchToSimpleView(float duration = 0.3f)
        {
            packTitleText.DOFade(0f, duration);
            progessValueText.DOFade(0f, duration);
        }
        
        public void SwitchToFullView(int packId, float duration = 0.3f)
        {
            packTitleText.DOFade(1f, duration);
            progessValueText.DOFade(1f, duration);
        }
        
        #endregion
    }
}
