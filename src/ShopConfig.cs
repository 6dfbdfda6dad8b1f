/*
 * Lazily created singleton that reads the shop item list from the "shop" JSON resource once and
 * answers coin amounts by SKU.
 */
using UnityEngine;
using System.Linq;

public class ShopConfig
{
    private static ShopConfig instance;

    public static ShopConfig DefaultConfig {
        get {
            if (instance == null) {
                instance = new ShopConfig();
            }
            return instance;
        }
    }

    public ShopItem[] ShopItems {
        get;
        private set;
    }

    private ShopConfig() {

        TextAsset jsonShop = Resources.Load<TextAsset>("shop");
        SimpleJSON.JSONNode jsonShopRoot = SimpleJSON.JSON.Parse(jsonShop.text);
        SimpleJSON.JSONArray jsonShopList = jsonShopRoot["items"].AsArray;

        // Items keep the order of the "items" array.
        ShopItem[] shopItems = new ShopItem[jsonShopList.Count];

        for (int i = 0; i < jsonShopList.Count; i++) {

            shopItems[i] = ShopItem.Parse(jsonShopList[i]);
        }

        ShopItems = shopItems;
    }

    /// <summary>
    /// First returns the earliest item with that SKU and throws InvalidOperationException when none
    /// matches.
    /// </summary>
    public int GetCoins(string sku) {
        return ShopItems.First(x => x.SKU == sku).Amount;
    }
}
