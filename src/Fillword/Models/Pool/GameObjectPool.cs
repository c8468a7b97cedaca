/*
 * Keeps a list of inactive instances for each pool type under this object's transform, hands them
 * out through Get and takes them back through Release. Prefabs and starting counts come from the
 * serialized GameObjectPoolInfos array. InitializePool maps each type to its prefab and
 * pre-creates initSize inactive copies. Setup is lazy: Start runs it if nothing is built yet, and
 * Get runs it if called first. Get takes the last instance, creating one when the list is empty;
 * Release reparents, deactivates and returns it.
 */
using UnityEngine;
using System.Collections.Generic;
using Fillwords.Utils;

namespace Fillword.Models.Pool
{
	public class GameObjectPool : Singleton<GameObjectPool>
	{
		[System.Serializable]
		public struct GameObjectPoolInfo
		{
			public GameObjectPoolType 	gameObjectPoolType;
			public GameObject 			gameObjectPrefab;
			public int 					initSize;
		}

		public GameObjectPoolInfo[] 								GameObjectPoolInfos;
		/// <summary>
		/// Free instances per type; the last element is always the next one Get hands out.
		/// </summary>
		private Dictionary<GameObjectPoolType, List<BasePoolableMonoBehaviour>> 	_gameObjectPool;
		private Dictionary<GameObjectPoolType, GameObject> 			_gameObjectPrefabs;

		void Start()
		{
			if (_gameObjectPool == null)
			{
				InitializePool();
			}
		}

		private void InitializePool()
		{
			_gameObjectPrefabs = new Dictionary<GameObjectPoolType, GameObject>();
			foreach (var item in GameObjectPoolInfos)
			{
				// If two entries share a type, the later entry's prefab wins.
				_gameObjectPrefabs[item.gameObjectPoolType] = item.gameObjectPrefab;
			}

			_gameObjectPool = new Dictionary<GameObjectPoolType, List<BasePoolableMonoBehaviour>>();
			foreach(var item in GameObjectPoolInfos)
			{
				_gameObjectPool[item.gameObjectPoolType] = new List<BasePoolableMonoBehaviour>();
				for (var i = 0; i < item.initSize; ++i)
				{
					InstantiateGameObject(item.gameObjectPoolType);
				}
			}
		}

		public BasePoolableMonoBehaviour Get(GameObjectPoolType gameObjectPoolType, Transform parentTransform)
		{
			if (_gameObjectPrefabs == null)
			{
				InitializePool();
			}

			var pool 		= _gameObjectPool[gameObjectPoolType];
			// Creating one instance here guarantees the removal below has an element; a type never
			// configured throws KeyNotFoundException at the dictionary lookup above.
			if (pool.Count == 0)
			{
				InstantiateGameObject(gameObjectPoolType);
			}

			var gameObjectInstance = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			gameObjectInstance.gameObject.SetActive(true);
			// Passing false keeps the prefab's local position, rotation and scale relative to the
			// new parent.
			gameObjectInstance.transform.SetParent(parentTransform, false);
			return gameObjectInstance;
		}

		public void Release(BasePoolableMonoBehaviour gameObjectInstance)
		{
			gameObjectInstance.transform.SetParent(transform, false);
			gameObjectInstance.gameObject.SetActive(false);
			// The list is chosen by the instance's own GameObjectPoolType, so the instance must
			// report the same type it was created under.
			_gameObjectPool[gameObjectInstance.GameObjectPoolType].Add(gameObjectInstance);	
		}

		private void InstantiateGameObject(GameObjectPoolType gameObjectPoolType)
		{
			var go = Instantiate(_gameObjectPrefabs[gameObjectPoolType], Vector3.zero, Quaternion.identity);
			go.transform.SetParent(transform, false);
			go.SetActive(false);
			// The prefab needs a BasePoolableMonoBehaviour component for the stored entry to be
			// usable by Get.
			_gameObjectPool[gameObjectPoolType].Add(go.GetComponent<BasePoolableMonoBehaviour>());
		}
	}
}
