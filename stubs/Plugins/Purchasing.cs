// Stand-in for Unity IAP (UnityEngine.Purchasing) and the platform store behind it: nothing is bought here, so restoring
// finds no purchase unless a test's own call to Store.RecordPurchase recorded one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable = 1 }

	public static class Store
	{
		static readonly List<string> owned = new List<string>();

		static Store()
		{
			Host.Resetting += () => owned.Clear();
		}

		public static void RecordPurchase(string productId)
		{
			if (!owned.Contains(productId)) owned.Add(productId);
		}

		public static void RestoreTransactions(Action<bool, string[]> onDone)
		{
			Debug.Log("billing: restored " + owned.Count + " purchase(s)");
			onDone?.Invoke(true, owned.ToArray());
		}
	}
}
