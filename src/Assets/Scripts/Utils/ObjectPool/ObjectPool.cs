/*
 * Keeps a stack of inactive instances of one prefab under a shared container object and hands them
 * out on request. The factory checks the size limits, builds the container and pre-creates the
 * starting instances. Get pops an idle instance, or makes a new one while the limit allows;
 * Recycle pushes an instance back, and a counter tracks how many are out. Clean destroys the idle
 * instances and the container, after which Get returns null and Recycle does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.ObjectPool
{
    public class ObjectPool<TObjectType> where TObjectType : Behaviour, IPoolableObject<TObjectType>
    {
        private TObjectType _adamPrefab;
        private Stack<TObjectType> _instances = new Stack<TObjectType>();

        private Transform _container;

        private bool _isUiElement;

        private int _maxCount;

        public int UsedInstanceCount { get { return _usedInstanceCount; } }
        private int _usedInstanceCount;

        private ObjectPool() { }

        /// <summary>
        /// Create a new object pool.
        /// </summary>
        /// <param name="prefab">The prefab used as duplicate base.</param>
        /// <param name="startingCount">The amount of instances that are created on Creation of the pool.</param>
        /// <param name="maxCount">The maximum amount of instances created. 0 means infinite.</param>
        public static ObjectPool<TObjectType> GetOrCreatePool(TObjectType prefab, int startingCount = 0, int maxCount = 0, bool isUiElement = false)
        {
            // A nonzero maximum below the starting count could never hold the prewarmed set, so
            // maxCount 5 with startingCount 10 returns null; maxCount 0 means unlimited and skips
            // this check.
            if(maxCount < 0 || (maxCount != 0 && maxCount < startingCount))
            {
                Debug.LogError("Invalid pool parameters.");
                return null;
            }

            // Each call builds a fresh pool with its own container object; no existing pool is
            // looked up.
            ObjectPool<TObjectType> pool = new ObjectPool<TObjectType> { _container = new GameObject(prefab.name + " object pool").transform, _adamPrefab = prefab, _isUiElement = isUiElement, _maxCount = maxCount };

            for (int i = 0; i < startingCount; ++i)
            {
                var prefabInstance = pool.CreateNewInstance(isUiElement);
                pool._instances.Push(prefabInstance);
            }


            return pool;
        }

        public Transform Container { get { return _container; } }

        public void Recycle(TObjectType toRecycle)
        {
            if (this._instances == null)
            {
                return;
            }

            // The next Get takes recycled instances before it creates any new one, and Get is also
            // where they are reactivated.
            _usedInstanceCount--;

            this._instances.Push(toRecycle);
        }

        public TObjectType Get()
        {
            if (this._instances == null)
            {  //if we're cleaned return null
                return null;
            }

            TObjectType spawned;

            // Prewarmed and newly created instances share one limit. With startingCount 3 and
            // maxCount 3, handing out all three empties the stack and leaves the count at 3, so
            // the next Get returns null.
            if (_instances.Count == 0)
            {
                // With none to reuse, every instance made is in use: a positive maximum makes no more.
                if (_maxCount != 0 && _usedInstanceCount >= _maxCount)
                {
                    return null;
                }

                spawned = CreateNewInstance(_isUiElement);
            }
            else
            {
                spawned = _instances.Pop();
            }


            // Unity's null check catches an instance destroyed while it sat in the stack. That
            // instance is dropped and the call returns null rather than creating a replacement.
            if (spawned == null || !spawned.gameObject)
            {
                Debug.LogErrorFormat("Tried to Get instace for pooled object, but it doesn't exist, container name: {0}", _container.name);
                return null;
            }

            _usedInstanceCount++;
            spawned.gameObject.SetActive(true);
            return spawned;
        }

        private TObjectType CreateNewInstance(bool isUiElement)
        {
            var prefabInstance = GameObject.Instantiate(_adamPrefab);

            if (isUiElement)
            {
                // SetParent with false keeps the prefab's local layout, as RectTransform elements
                // need; plain parent assignment keeps the world position instead.
                prefabInstance.transform.SetParent(_container, false);
            }
            else
            {
                prefabInstance.transform.parent = _container;
            }

            // The instance receives a reference to this pool before it is deactivated and
            // returned.
            prefabInstance.Created(this); 

            prefabInstance.gameObject.SetActive(false);

            return prefabInstance;
        }

        public void Clean()
        {
            // Only idle instances in the stack are destroyed here. Handed-out instances are left
            // alone, except that destroying the container below also destroys any that are still
            // parented under it.
            foreach (var instanceToClean in _instances)
            {
                if (instanceToClean != null)
                {
                    GameObject.Destroy(instanceToClean.gameObject);
                }
            }

            _instances.Clear();
            _instances = null;

            _adamPrefab = null;

            if (_container != null)
            {
                GameObject.Destroy(_container.gameObject);
                _container = null;
            }
        }
    }
}
