/*
 * Restores store purchases and grants them in game. restorePurchases asks Store for the restored
 * product ids and looks each one up in CashShopProductList. It adds every match to
 * PlayerDataManager, saves once, then reports through the callback.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases. Restoring marks every restored product of the catalogue as owned.
/// </summary>
public class CashShopManager : MonoBehaviour {

	/// <summary>
	/// Set by the latest Awake, so it stays null until one CashShopManager has woken.
	/// </summary>
	private static CashShopManager instance = null;

	public static CashShopManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	public void restorePurchases(Action<bool, string> onComplete) {
		// On failure the callback fires with false and nothing is saved. On success, ids with no
		// catalogue entry are skipped and not counted, and the player data is saved even when
		// nothing matched. With ids A, B and an unknown C, A and B are granted and the message
		// reads "2 purchase(s) restored."
		Store.RestoreTransactions((bool isSuccess, string[] productIds) => {
			if(!isSuccess) {
				onComplete(false, "Restore failed.");
				return;
			}

			PlayerDataManager pdm = PlayerDataManager.Instance;
			int restored = 0;
			for(int i = 0; i < productIds.Length; i++) {
				CashShopSKU sku = CashShopProductList.getProduct(productIds[i]);
				if(sku != null) {
					pdm.addGameShopItem(sku.productGameUid);
					restored++;
				}
			}
			pdm.savePlayerData();

			onComplete(true, restored + " purchase(s) restored.");
		});
	}
}
