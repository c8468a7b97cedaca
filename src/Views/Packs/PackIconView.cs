/*
 * Sets the pack's icon sprite, looked up by pack id in the shared PacksInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Fillwords.Models;
using Fillwords.Utils;

namespace Fillwords.Views.Packs
{
    public class PackIconView : MonoBehaviour
    {
        public Image backgroundImage;
        public Image packIconImage;
        
        #region Public
        
        public void Setup(int packId)
        {
            // packId indexes packIconSprites directly and must be in its range.
            packIconImage.sprite = Singleton<PacksInfo>.Instance.packIconSprites[packId];
        }

        #endregion
    }
}
