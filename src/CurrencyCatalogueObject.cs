using UnityEngine;

/// <summary>
/// The price of a catalogue badge in one currency: shown only for prices in that currency, with
/// the amount on its "Price" label and, for a converter, the cost on its "SubContent" child.
/// </summary>
public class CurrencyCatalogueObject : MonoBehaviour
{
    [SerializeField]
    private Currency.Types currencyType;

    public void UpdateObject(CatalogueBadge.ContentTypes contentType, Currency.Types type, int amount)
    {
        gameObject.SetActive(type == currencyType);

        Transform price = transform.FindChild("Price");
        UILabel label = price != null ? price.gameObject.GetComponentInChildren<UILabel>() : gameObject.GetComponentInChildren<UILabel>();
        if (label != null)
            label.text = amount.ToString();
    }

    /// <summary>
    /// The second amount (a converter's cost); zero hides it.
    /// </summary>
    public void UpdateSubContent(int subAmount)
    {
        Transform subContent = transform.FindChild("SubContent");
        if (subContent == null)
            return;

        subContent.gameObject.SetActive(subAmount.IsPositive());
        UILabel label = subContent.gameObject.GetComponentInChildren<UILabel>();
        if (label != null)
            label.text = subAmount.ToString();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
