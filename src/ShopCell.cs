/*
 * Fills a shop cell's title and price labels from a ShopItem, showing the price string as given.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ShopCell : MonoBehaviour
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text priceText;

    public void SetShopItem(ShopItem shopItem)
    {
        titleText.text = shopItem.Title;
        priceText.text = shopItem.Price;
    }
}
