using System;
using System.Collections.Generic;
using UnityEngine;

namespace ColorGarden
{
    /// <summary>
    /// The products the store sells: each one's billing id and the reward it gives.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(PurchaseStoreConfig), menuName = "Configurations/" + nameof(PurchaseStoreConfig))]
    public class PurchaseStoreConfig : ScriptableObject
    {
        [Serializable]
        public class Product
        {
            public string ProductId;
            public RewardType RewardType;
            public long Amount;
        }

        public List<Product> Products;
    }
}
