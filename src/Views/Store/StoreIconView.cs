/*
 * Shows the store icon's badge only while a sale is running, rechecking on Start and each time the
 * icon is enabled.
 */
using Fillwords.Controllers;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Store
{
    public class StoreIconView : MonoBehaviour
    {
        public Image badgeImage;
        
        #region LifeCycle
        
        private void Start()
        {
            UpdateView();
        }

        private void OnEnable()
        {
            UpdateView();
        }
                
        #endregion
        
        #region Public
        
        public void UpdateView()
        {
            // Badge is visible only while the sale has seconds left.
            badgeImage.gameObject.SetActive(Singleton<SaleController>.Instance.GetSaleTimeLeftSeconds() > 0);
        }
                
        #endregion
    }
}
