/// <summary>
/// Looks up the subscription whose ID matches the serialized subscriptionId and starts its purchase
/// when Exists reports that it is available.
/// </summary>
public class SubscriptionButton : UIObject
{
    [UnityEngine.SerializeField]
    private string subscriptionId = "SUBSCRIPTION_01";

    public void Subscribe()
    {
        Subscription subscription = Manager<SubscriptionManager>.Instance.Subscriptions.Find(s => s.ID == subscriptionId);

        if (subscription.Exists())
        {
            subscription.Purchase();
        }
    }
}
