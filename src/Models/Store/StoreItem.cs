/*
 * Plain data record for one purchasable hint pack: identifier, hint counts, a display price string
 * and flags marking it popular, best deal or on sale.
 */
namespace Fillwords.Models.Store
{
    public class StoreItem
    {
        public string itemId;
        public int hintsAmount;
        public int bonusHintsAmount;
        public int saleBonusHintAmount;
        public string price;
        public bool isPopular;
        public bool isBestDeal;
        public bool isSale;

        public StoreItem(string itemId, int hintsAmount, int bonusHintsAmount, int saleBonusHintAmount, string price, bool isPopular = false,
            bool isBestDeal = false, bool isSale = false)
        {
            this.itemId = itemId;
            this.hintsAmount = hintsAmount;
            this.bonusHintsAmount = bonusHintsAmount;
            this.saleBonusHintAmount = saleBonusHintAmount;
            this.price = price;
            this.isPopular = isPopular;
            this.isBestDeal = isBestDeal;
            this.isSale = isSale;
        }

        /// <summary>
        /// Counts base plus bonus hints only; saleBonusHintAmount is left out, so 100 + 20 with a
        /// sale bonus of 30 gives 120.
        /// </summary>
        public int TotalHintsAmount()
        {
            return hintsAmount + bonusHintsAmount;
        }
    }
}
