// Debug switches (off in release).
public static class DebugUI {
    public static bool DEBUG;
}
