/*
 * Holds one store product read from a SimpleJSON node: per-store SKUs, a price string and an
 * integer amount. SKU always returns the Google Play SKU, and Title is the amount rendered as
 * text.
 */
using SimpleJSON;
using UnityEngine;


public class ShopItem
{
    
    public string SKU
    {
        get
        {
            return this.GooglePlaySKU;
        }
    }

    
    public string GooglePlaySKU { get; private set; }

    
    public string AppStoreSKU { get; private set; }

    
    public string Title { get; private set; }

    
    public string Price { get; private set; }

    
    public int Amount { get; private set; }

    
    public static ShopItem Parse(JSONNode node)
    {
        ShopItem shopItem = new ShopItem();
        shopItem.GooglePlaySKU = node["sku_gp"];
        shopItem.AppStoreSKU = node["sku_ios"];
        shopItem.Price = node["price"];
        shopItem.Amount = node["amount"].AsInt;
        shopItem.Title = node["amount"].AsInt.ToString();
        return shopItem;
    }
}
