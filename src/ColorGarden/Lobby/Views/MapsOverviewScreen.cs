using System.Collections.Generic;
using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    /// <summary>
    /// The maps overview: previews are laid out under the content in the order they are added.
    /// </summary>
    public class MapsOverviewScreen : MonoBehaviour, IMapsOverviewScreen
    {
        [SerializeField] private Transform _content;

        private readonly List<MapPreview> _items = new List<MapPreview>();

        public void SetActive(bool active) => gameObject.SetActive(active);

        public void AddItem(MapPreview mapPreview)
        {
            mapPreview.transform.SetParent(_content, false);
            _items.Add(mapPreview);
        }

        public void RemoveAllItems()
        {
            foreach (var item in _items)
            {
                Destroy(item.gameObject);
            }

            _items.Clear();
        }

        public MapPreview GetMapAt(int index) => _items[index];
    }
}
