// The player's preferences: Level is the level being played.
public class Preferences
{
    public static readonly Preferences Instance = new Preferences();
    public int Level;
}
