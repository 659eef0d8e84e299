/// <summary>
/// Exchanges one player currency for another, in a serialized entry that also holds an id, an
/// enabled flag and a catalogue mesh. Convert asks the player's currency to take fromAmount of
/// fromType. Only when that reports success does it add toAmount of toType, save the game and show
/// a feedback message.
/// </summary>
[System.Serializable]
public class CurrencyConverter {

    [UnityEngine.SerializeField]
    Currency.Types fromType;
    [UnityEngine.SerializeField]
    int fromAmount;
    [UnityEngine.SerializeField]
    Currency.Types toType;
    [UnityEngine.SerializeField]
    int toAmount;
    [UnityEngine.SerializeField]
    UnityEngine.Mesh catalogueMesh;

    [UnityEngine.SerializeField]
    string id = string.Empty;
    [UnityEngine.SerializeField]
    bool enabled = true;

    public string Id {
        get { return this.id; }
        set { this.id = value; }
    }

    public bool Enabled {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    public Currency.Types FromType {
        get { return this.fromType; }
        set { this.fromType = value; }
    }

    public int FromAmount {
        get { return this.fromAmount; }
        set { this.fromAmount = value; }
    }

    public Currency.Types ToType {
        get { return this.toType; }
        set { this.toType = value; }
    }

    public int ToAmount {
        get { return this.toAmount; }
        set { this.toAmount = value; }
    }

    public UnityEngine.Mesh CatalogueMesh {
        get { return this.catalogueMesh; }
        set { this.catalogueMesh = value; }
    }

    public void Convert() {

        // Nothing is added, saved or shown when HandleTransaction returns false, so the target
        // amount is never credited without the source being taken first.
        if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(this.fromType, this.fromAmount)) {

            Manager<DataManager>.Instance.PlayerData.Currency.Add(this.toType, this.toAmount);

            // Saves right after crediting, then fills FeedbackMessage with toAmount. It uses the
            // gems wording only when toType is Gems and the pearls wording for any other target,
            // so converting into 50 gems reports 50 with the gems message.
            HandleData.SaveGame();

            ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage((toType == Currency.Types.Gems) ? FeedbackMessage.MessageTypes.ExchangeSuccessfulGems : FeedbackMessage.MessageTypes.ExchangeSuccessfulPearls, this.toAmount);
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
    }
}
