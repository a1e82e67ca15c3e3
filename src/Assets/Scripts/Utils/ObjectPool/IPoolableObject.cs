using UnityEngine;

namespace Assets.Scripts.Utils.ObjectPool
{
    /// <summary>
    /// The self-referencing constraint ties each pool to one concrete component type, so Created
    /// receives a pool of the implementer's own type.
    /// </summary>
    public interface IPoolableObject<TObjectType> where TObjectType : Behaviour, IPoolableObject<TObjectType>
    {
        /// <summary>
        /// An interface method that is called after the Start() event,
        /// but only for objects that are managed by an ObjectPool
        /// </summary>
        void Created(ObjectPool<TObjectType> pool);
    }
}
