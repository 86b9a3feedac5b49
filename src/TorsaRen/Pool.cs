using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TorsaRen
{
	/// <summary>
	/// Recycles factory-made objects under one container. Draw hands out an item whose object is
	/// inactive (put to sleep), or a new one when all are in use, activated and Reset.
	/// </summary>
	public class Pool<T> where T : Component, IPoolable
	{
		private PlaceholderFactory<T> factory;
		private Transform container;

		public List<T> Items { get; } = new List<T>();

		public void Set(PlaceholderFactory<T> factory, GameObject container)
		{
			this.factory = factory;
			this.container = container.transform;
		}

		/// <summary>Makes a new container object of that name under parent.</summary>
		public void Set(PlaceholderFactory<T> factory, string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			Set(factory, go);
		}

		public T Draw()
		{
			T item = Items.Find(i => !i.gameObject.activeSelf);
			if (item == null)
			{
				item = factory.Create();
				item.transform.SetParent(container, false);
				Items.Add(item);
			}
			item.gameObject.SetActive(true);
			item.Reset();
			return item;
		}

		/// <summary>Puts every item to sleep; they stay in the pool for later draws.</summary>
		public void Clear()
		{
			foreach (T item in Items) item.Sleep();
		}
	}
}
