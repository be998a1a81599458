/// <summary>
/// The slot a terrain tile holds in its row.
/// </summary>
public enum ROWALIGNMENT
{
    left,
    center,
    right
}
