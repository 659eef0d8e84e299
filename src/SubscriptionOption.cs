/// <summary>
/// One entry in a list of subscription offers. Assigning a different Subscription rebuilds its
/// labels through InitializeBase. Monthly plans show duration, previous and current price, and the
/// discount. Lifetime plans show only the current price and a fixed saving. Both show the pearl
/// reward and the instant store discount.
/// </summary>
public class SubscriptionOption : UIObject
{
    private Subscription subscription;
    public Subscription Subscription
    {
        set
        {
            // Assigning the same subscription again does nothing, so the labels are not rebuilt.
            if (subscription != value)
            {
                subscription = value;
                InitializeBase();
            }
        }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();
        // Needs subscription to be set, because UpdateInformation reads it without a null check.
        UpdateInformation();
    }

    private void UpdateInformation()
    {
        if (subscription.SubscriptionType == Subscription.SubscriptionTypes.Monthly)
        {
            // The length picks the localization key, a singular or plural variant of
            // SUBSCRIPTION_DURATION, and is also passed as the format value.
            CachedTransform.FindChild("Duration").GetComponent<LocalizedObject>().UpdateLabel(subscription.Length.LocalizationObjectID("SUBSCRIPTION_DURATION", "SINGULAR", "PLURAL"), subscription.Length);
            CachedTransform.FindChild("Price/PreviousPrice/Price").GetComponent<UILabel>().text = subscription.PreviousPriceFormatted;
            CachedTransform.FindChild("Price/CurrentPrice/Price").GetComponent<UILabel>().text = subscription.CurrentPriceFormatted;
            CachedTransform.FindChild("Information/07_PercentageSaved/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, subscription.DiscountPercentageFormatted);
        }
        else if (subscription.SubscriptionType == Subscription.SubscriptionTypes.LifeTime)
        {
            CachedTransform.FindChild("Price/CurrentPrice/Price").GetComponent<UILabel>().text = subscription.CurrentPriceFormatted;
            // Lifetime plans always show 50% here instead of a computed discount.
            CachedTransform.FindChild("Information/07_PercentageSaved/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, 50 + "%");
        }

        // These two labels are filled for every subscription type.
        CachedTransform.FindChild("Information/02_PearlReward/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, subscription.PearlReward);
        // The store discount comes from the manager's InstantReward and is the same for every
        // option.
        CachedTransform.FindChild("Information/03_StoreDiscount/Label").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, Manager<SubscriptionManager>.Instance.InstantReward.DiscountPercentageFormatted);
    }

    public void Subscribe()
    {
        // Buys the assigned subscription directly, without a lookup.
        subscription.Purchase();
    }
}
