/*
 * Animates the quest energy earned for a word. A pooled energy icon flies to the meter, and the
 * meter fill then tweens to the new value. On reaching 100 the meter wraps around, a pooled hint
 * icon flies to the hint button, and one hint is granted. Progress is kept in PlayerSettings as 0
 * to 100 and is stored as soon as CollectEnergy runs, before any animation, while the fill and
 * percentage text only follow it. The steps chain on one DOTween sequence that calls
 * onAnimationComplete at its end.
 */
using DG.Tweening;
using Fillword.Models.Pool;
using Fillwords.Controllers;
using Fillwords.Models;
using Fillwords.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Game.Quest
{
    public class QuestProgressView : MonoBehaviour
    {
        public enum EnergySource { GuessedWord, ExtraWord }
        public RectTransform energyIcon;
        public RectTransform hintIcon;
        public Image energyProgressImage;
        public Text progressValueText;
        public RectTransform hintButton;
        [Header("Energy source values")]
        public int guessedWordEnergy = 10;
        public int extraWordEnergy = 5;

        private void OnEnable()
        {
            // Restores the meter from the stored progress, scaled from 0–100 to a 0–1 fill.
            energyProgressImage.fillAmount = PlayerSettings.Instance.QuestProgress / 100f;
            UpdateViewStates();
        }

        public void CollectEnergy(EnergySource energySource, Vector3 spawnPosition, Action onAnimationComplete, float delay = 0f)
        {
            var energyIconInstance = (BaseCanvasPoolableObject)GameObjectPool.Instance.Get(GameObjectPoolType.Energy, transform);
            energyIconInstance.transform.position = spawnPosition;

            // This outer sequence plays, after delay, the icon flight, then the fill tween, then
            // the hint flight if the quest completes.
            var sequence = DOTween.Sequence();
            sequence.SetDelay(delay);

            // The icon starts at three times its size and invisible. It fades in, jumps to the
            // meter icon, and shrinks back to normal size from 0.5 s onward.
            energyIconInstance.transform.localScale = Vector3.one*3f;
            energyIconInstance.CanvasGroup.alpha = 0f;

            var spawnAnimSequence = DOTween.Sequence()
                .Append(energyIconInstance.CanvasGroup.DOFade(1f, 0.7f))
                .Append(energyIconInstance.transform.DOJump(energyIcon.position, 1f, 1, 0.7f))
                .Insert(0.5f, energyIconInstance.transform.DOScale(1f, 0.7f))
                .SetEase(Ease.InQuad)
                .OnComplete(() =>
                {
                    // The sparks are released by their own one-second timer, so they outlive the
                    // icon, which is released at once.
                    var smallSparksEffect = GameObjectPool.Instance.Get(GameObjectPoolType.SmallSparksEffect, energyIcon);
                    smallSparksEffect.transform.position = energyIcon.position;
                    DOTween.Sequence()
                        .InsertCallback(1f, () => GameObjectPool.Instance.Release(smallSparksEffect));
                    GameObjectPool.Instance.Release(energyIconInstance);
                    SoundController.Instance.PlayClickSound();
                });
            sequence.Append(spawnAnimSequence);

            var currentProgress = PlayerSettings.Instance.QuestProgress;
            // A guessed word adds 10 by default and an extra word 5.
            var energy = energySource == EnergySource.GuessedWord ? guessedWordEnergy : extraWordEnergy;
            var newProgress = currentProgress + energy;
            int extraEnergy = 0;
            // Overflow carries over: 95 plus 10 gives 105, which is capped to 100 with extraEnergy
            // 5, and 5 is the value stored.
            var isQuestComplete = newProgress >= 100;
            if (isQuestComplete)
            {
                extraEnergy = newProgress - 100;
                newProgress = 100;
            }

            PlayerSettings.Instance.QuestProgress = isQuestComplete ? extraEnergy : newProgress;

            // The fill takes 0.07 s per progress point, so 10 points take 0.7 s. OnUpdate keeps
            // the percentage text in step with the fill.
            var updateProgressTween = energyProgressImage.DOFillAmount(newProgress / 100f, (newProgress - currentProgress) * 0.7f / 10f)
                .OnUpdate(UpdateViewStates)
                .OnComplete(() =>
                {
                    if (isQuestComplete)
                    {
                        // On completion the meter empties and refills to the carried-over amount.
                        // This tween is not part of the sequence, so the sequence moves on without
                        // waiting for it.
                        energyProgressImage.fillAmount = 0f;
                        energyProgressImage.DOFillAmount(extraEnergy / 100f, extraEnergy * 0.7f / 10f)
                            .OnUpdate(UpdateViewStates);
                        SoundController.Instance.PlayQuestCompleteSound();
                    }
                });
            sequence.Append(updateProgressTween);

            if (isQuestComplete)
            {
                // The bonus icon appears on the hint icon and grows. It then jumps to the hint
                // button while fading and shrinking from 0.5 s onward.
                var bonusHintInstance = (BaseCanvasPoolableObject)GameObjectPool.Instance.Get(GameObjectPoolType.Hint, transform);
                bonusHintInstance.transform.localScale = Vector3.one;
                bonusHintInstance.CanvasGroup.alpha = 1f;
                bonusHintInstance.transform.position = hintIcon.position;
                var bonusHintMoveSequence = DOTween.Sequence()
                    .Append(bonusHintInstance.transform.DOScale(1.5f, 0.5f))
                    .Append(bonusHintInstance.transform.DOJump(hintButton.position, 1f, 1, 0.7f))
                    .Insert(0.5f, bonusHintInstance.CanvasGroup.DOFade(0f, 0.7f).SetEase(Ease.InQuart))
                    .Insert(0.5f, bonusHintInstance.transform.DOScale(0.3f, 0.7f).SetEase(Ease.InQuart))
                    .OnComplete(() =>
                    {
                        GameObjectPool.Instance.Release(bonusHintInstance);
                        hintButton.localScale = Vector3.one;

                    });
                sequence.Append(bonusHintMoveSequence);
            }


            // The hint is granted and hint counters refreshed only after every step has played.
            // onAnimationComplete runs whether or not the quest completed.
            sequence.OnComplete(() =>
            {
                if (isQuestComplete)
                {
                    PlayerSettings.Instance.HintsAmount++;
                    PurchasesController.UpdateAllHintsAmountText();
                    SoundController.Instance.PlayClickSound();
                    Analytics.Instance.TrackHintsAmountChanges(true, 1, "reward", "questComplete");
                }

                onAnimationComplete?.Invoke();
            });

        }

        private void UpdateViewStates()
        {
            // The text follows the shown fill, not the stored value, rounded to a whole percent.
            progressValueText.text  = (int)Math.Round(energyProgressImage.fillAmount * 100f) + "%";
        }
    }
}
