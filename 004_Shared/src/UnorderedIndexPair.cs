/// <summary>
/// Pair of ints compared without regard to order: (2, 5) equals (5, 2). XOR is commutative, so both
/// orders also give the same hash and find the same dictionary or set entry.
/// </summary>
internal struct UnorderedIndexPair
{
    public UnorderedIndexPair(int first, int second)
        : this()
    {
        First = first;
        Second = second;
    }

    public int First { get; private set; }
    public int Second { get; private set; }

    public override bool Equals(object obj)
    {
        if (!(obj is UnorderedIndexPair))
            return false;

        var other = (UnorderedIndexPair)obj;
        return (First == other.First && Second == other.Second) || (First == other.Second && Second == other.First);
    }

    public override int GetHashCode()
    {
        return First.GetHashCode() ^ Second.GetHashCode();
    }
}
