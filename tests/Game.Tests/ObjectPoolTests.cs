/*
 * Checks an ObjectPool's life cycle. After Init with one prefab copy, the copy waits inactive
 * under the pool. Get moves it under the given parent, activates it and sets the pool as its
 * owner. Return deactivates it and puts it back under the pool, so the next Get reuses it.
 */
using GameCore.ObjectPool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ObjectPoolTests : GameTest
    {
        [Fact]
        public void PooledObjectsAreHandedOutActiveAndReusedAfterReturn()
        {
            var prefab = new GameObject("Tile");
            var pool = new GameObject("Pool").AddComponent<ObjectPool>();
            pool.Init(1, prefab, true);
            var board = new GameObject("Board").transform;
            Assert.False(pool.transform.GetChild(0).gameObject.activeSelf);

            var first = pool.Get(board);
            Assert.True(first.gameObject.activeInHierarchy);
            Assert.Same(board, first.transform.parent);
            Assert.Same(pool, first.owner);

            first.Return();
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(pool.transform, first.transform.parent);
            Assert.Same(first, pool.Get());
            // With the single copy handed out again, another Get still returns an object, and a
            // different one.
            Assert.NotSame(first, pool.Get());
        }
    }
}
