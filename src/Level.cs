// A battle level's kind.
public class Level {
    public enum Type { Normal, PuzzlePlatforms }
}
