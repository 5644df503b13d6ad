internal class StringSwitchTable {
    internal static System.Collections.Generic.Dictionary<string, int> Map;
}
