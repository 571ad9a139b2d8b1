/// <summary>
/// Immutable pair of an id and a count of left usages, set once in the constructor; Zero holds (0,
/// 0) and Error holds id -1 with zero usages.
/// </summary>
public class CardIdUsabilityInfo
{
    public readonly int Id;
    public readonly int LeftUsages;
    public CardIdUsabilityInfo(int id, int leftUsages)
    {
        this.Id = id;
        this.LeftUsages = leftUsages;
    }
    private CardIdUsabilityInfo() { }

    public static readonly CardIdUsabilityInfo Zero = new CardIdUsabilityInfo(0, 0);
    public static readonly CardIdUsabilityInfo Error = new CardIdUsabilityInfo(-1, 0);

}
