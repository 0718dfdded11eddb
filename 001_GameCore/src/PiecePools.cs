/*
 * Builds one object pool per lookup-table item and hands out pooled objects by global piece index.
 * Instantiate must run before HasIndex or Get, because both read the stored lookup table and Get
 * reads the pool array.
 */
using UnityEngine;
using GameCore.ObjectPool;

public class PiecePools : MonoBehaviour
{
	protected LookupTable lookup;

	protected ObjectPool[][] pools;

	/// <summary>
	/// Creates an "Object Pool" root with a child per category and a child per item under it.
	/// pools[i][item] follows the layout of the category's Items, and an item without a prefab
	/// leaves its slot null.
	/// </summary>
	public void Instantiate(LookupTable lookupTable)
	{
		lookup = lookupTable;
		var categories = lookupTable.categories;
		pools = new ObjectPool[categories.Length][];
		var mainObj = new GameObject("Object Pool");
		for(int i = 0; i < categories.Length; i++)
		{
			var c = categories[i];
			var categoryObj = new GameObject(c.name + " pools");
			categoryObj.transform.SetParent(mainObj.transform);
			pools[i] = new ObjectPool[c.Items.Length];
			for(int item =0; item < pools[i].Length; item++)
			{
				if(categories[i].Items[item].prefab != null)
				{
					var obj = new GameObject("pool (" + categories[i].Items[item].prefab.name + ")");
					obj.transform.SetParent(categoryObj.transform);
					pools[i][item] = obj.AddComponent<ObjectPool>();
					pools[i][item].Init(categories[i].objectPoolSize, categories[i].Items[item].prefab, categories[i].useObjectPool);
				}
			}
		}
	}

	public bool HasIndex(int index)
	{
		for(int i =0; i< lookup.categories.Length; i++)
		{
			if(lookup.categories[i].Contains(index))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The first category whose range contains the index is used. Example: a category starting at
	/// 10 serves index 12 from pools[cat][2]. Any exception pauses the editor via Debug.Break and
	/// the search moves on to later categories. The method returns null when no category supplies
	/// an object.
	/// </summary>
	public PoolObject Get(int index)
	{
		for(int cat = 0; cat < lookup.categories.Length; cat++)
		{
			try
			{
				if(lookup.categories[cat].Contains(index))
				{
					var adjustedIndex =lookup.categories[cat].GetAdjustedIndex(index);
					return pools[cat][adjustedIndex].Get();
				}
			}
			catch( System.Exception)
			{
				Debug.Break();
			}
		}
		return null;
	}
}
