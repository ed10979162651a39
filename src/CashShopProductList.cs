/*
 * Keeps a static catalogue of purchasable items keyed by store id, built by Initialize the first
 * time any accessor finds it null. Lookups return a single SKU, the whole dictionary or an array
 * of store ids. The catalogue currently holds one non-consumable entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class CashShopSKU {
    
	/// <summary>
	/// The store id is the dictionary key; productGameUid is kept separately for game-side use.
	/// </summary>
	public string productStoreId;
    
	public ProductType productType;
	public string productGameUid;
	public string productName;

	public CashShopSKU(string pSId, ProductType pType, string pGUid, string pName) {
        productStoreId = pSId;
        productType = pType;
        productGameUid = pGUid;
        productName = pName;
    }
}

public class CashShopProductList {

    //key = storeUid
    private static Dictionary<string, CashShopSKU> cashShopSkuDict = null;

    public CashShopProductList() {
        
    }

    public static void Initialize() {
        
        // A new dictionary is created on each call, so calling Initialize again discards and
        // rebuilds the catalogue.
        cashShopSkuDict = new Dictionary<string, CashShopSKU>();

        //NON-CONSUMABLE STUFF
        cashShopSkuDict.Add("dobu.goldenpass", new CashShopSKU("dobu.goldenpass", ProductType.NonConsumable, "dobu.goldenpass", "Golden Pass"));
    }

    public static CashShopSKU getProduct(string productId) {
        if(cashShopSkuDict == null) {
            Initialize();
        }

        // An id not in the catalogue returns null rather than throwing.
        if(cashShopSkuDict.ContainsKey(productId)) {
            return cashShopSkuDict[productId];
        } else {
            return null;
        }
    }

    public static Dictionary<string, CashShopSKU> getProductList() {
        if(cashShopSkuDict == null) {
            Initialize();
        }

        // Returns the live dictionary, so a caller's changes affect every later lookup.
        return cashShopSkuDict;
    }

    public static string[] getProductIdentifiers() {
        if(cashShopSkuDict == null) {
            Initialize();
        }

        // Sized from Count, so one catalogue entry yields a one-element array in dictionary
        // enumeration order.
        string[] pids = new string[cashShopSkuDict.Count];
        int c = 0;

        foreach (KeyValuePair<string, CashShopSKU> entry in cashShopSkuDict) {
            pids[c] = entry.Value.productStoreId;
            c++;
        }

        return pids;
    }

}
