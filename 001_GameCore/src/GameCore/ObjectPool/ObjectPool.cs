/*
 * Keeps a queue of inactive copies of one prefab so callers can reuse them instead of creating new
 * ones each time. Init fills the queue, and Get hands out the next copy, creating one first when
 * the queue is empty. Each copy carries a PoolObject that points back to this pool, so its Return
 * call puts the copy back here reset and hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace GameCore.ObjectPool
{
    public class ObjectPool : MonoBehaviour
    {
        public GameObject prefab;
        public Queue<GameObject> pool;
        public bool poolReturningObjects;

        public void Init(int size, GameObject prefab, bool poolReturningObjects)
        {
            this.prefab = prefab;
            pool = new Queue<GameObject>();
            for (int i = 0; i < size; i++)
            {
                Add();
            }
        }

        /// <summary>
        /// Never runs dry: Add enqueues a fresh copy first. Without a parent the copy keeps its
        /// current parent and position, which for a pooled copy is this pool's transform.
        /// </summary>
        public PoolObject Get(Transform parent = null)
        {
            if (pool.Count == 0)
            {
                Add();
            }
            GameObject go = pool.Dequeue();

            if (parent != null)
            {
                go.transform.SetParent(parent);
                go.transform.localPosition = Vector3.zero;
            }

            go.SetActive(true);
            return go.GetComponent<PoolObject>();
        }

        internal void Return(PoolObject poolObject)
        {
            // A second Return of the same object is logged and ignored, so the queue never holds
            // one copy twice.
            if (pool.Contains(poolObject.gameObject))
            {
                Debug.Log("pool aready contains " + poolObject.gameObject.name);
                return;
            }

            GameObject go = poolObject.gameObject;
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.SetActive(false);
            pool.Enqueue(go);
        }

        private GameObject Add()
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.AddComponent<PoolObject>().Init(this);
            go.transform.parent = transform;
            go.SetActive(false);
            pool.Enqueue(go);
            return go;
        }
    }
}
