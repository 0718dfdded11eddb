/*
 * Back-reference component that lets a pooled copy send itself back to the pool that created it.
 */
using UnityEngine;

namespace GameCore.ObjectPool
{
    public class PoolObject : MonoBehaviour
    {
        public ObjectPool owner;

        public void Init(ObjectPool owner)
        {
            this.owner = owner;
        }

        public void Return()
        {
            owner.Return(this);
        }
    }
}
