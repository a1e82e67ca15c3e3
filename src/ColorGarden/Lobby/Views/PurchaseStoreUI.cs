using System;
using Billing;
using Infra.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Views
{
    /// <summary>
    /// The store page: one buy button per product of the config, made on Awake, and a close button.
    /// A buy asks billing; only a paid purchase credits the reward (the VIP store's multiplied) and
    /// raises Purchased.
    /// </summary>
    public class PurchaseStoreUI : MonoBehaviour, IPurchaseStoreUI
    {
        [SerializeField] private Button _closeButton;
        [SerializeField] private Transform _productsContent;
        [SerializeField] private PurchaseStoreConfig _purchaseStoreConfig;
        [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;
        [SerializeField] private bool _isVipStore;

        [Inject] private IGameManager _gameManager;

        private IViewAudioManager _viewAudioManager;

        public event Action Closed;
        public event Action<RewardType, long> Purchased;

        public IViewAudioManager ViewAudioManager
        {
            set => _viewAudioManager = value;
        }

        private void Awake()
        {
            _closeButton.onClick.AddListener(() =>
            {
                _viewAudioManager?.PlaySound("ButtonClicked");
                Close();
            });

            foreach (var product in _purchaseStoreConfig.Products)
            {
                var amount = _isVipStore
                    ? (long)(product.Amount * _vipSubscriptionConfig.StoreRewardMultiplier)
                    : product.Amount;
                var buyButton = new GameObject(product.ProductId);
                buyButton.transform.SetParent(_productsContent, false);
                buyButton.AddComponent<TextMeshProUGUI>().text = $"{amount} {product.RewardType}";
                buyButton.AddComponent<Button>().onClick.AddListener(() => Buy(product.ProductId, product.RewardType, amount));
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
            Closed?.Invoke();
        }

        private void Buy(string productId, RewardType rewardType, long amount)
        {
            _viewAudioManager?.PlaySound("ButtonClicked");
            BillingClient.Purchase(productId, paid =>
            {
                if (!paid)
                {
                    return;
                }

                // The wallet holds the reward before Purchased is raised; the top panel animates
                // from the balance before it.
                if (rewardType == RewardType.Coin)
                {
                    _gameManager.GetPaidCoins().Amount += amount;
                }
                else
                {
                    _gameManager.GetBlockEnergy().Amount += (int)amount;
                }

                Purchased?.Invoke(rewardType, amount);
            });
        }
    }
}
