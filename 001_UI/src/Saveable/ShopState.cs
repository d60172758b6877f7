using System;

namespace Saveable
{
    /// <summary>
    /// The older save of the player's coins, read once by StoreAssets to carry the coins over.
    /// </summary>
    [Serializable]
    public class ShopState
    {
        public int Pr_Stars { get; set; }
    }
}
