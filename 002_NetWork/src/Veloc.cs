/// <summary>
/// Supplies fixed key text through the static getter g.
/// </summary>
public class Veloc
{
    public static string g
    {
        get
        {
            return "YOUR_DECRYPTION_KEY";
        }
    }
}
