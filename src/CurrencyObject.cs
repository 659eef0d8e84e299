using UnityEngine;

/// <summary>
/// A price of one currency (its label below it), shown only for prices in that currency.
/// </summary>
public class CurrencyObject : MonoBehaviour
{
    [SerializeField]
    private Currency.Types currencyType;

    public void UpdateObject(Currency.Types type, int amount)
    {
        gameObject.SetActive(type == currencyType);

        UILabel label = gameObject.GetComponentInChildren<UILabel>();
        if (label != null)
            label.text = amount.ToString();
    }
}
