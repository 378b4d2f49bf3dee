/// <summary>
/// One lockable item of IapManagerBase: its type, its 1-based slot and the package that unlocks it.
/// </summary>
public class Goods
{
    public ItemType type;
    public int itemIdx;
    public string iapId;
    public bool isBought;

    public Goods(ItemType type, int itemIdx, string iapId, bool isBought)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        this.iapId = iapId;
        this.isBought = isBought;
    }
}
