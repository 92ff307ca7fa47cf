/// <summary>
/// Builds two parallel multi-line strings, one of names and one of values, so that line n of each
/// belongs together. Every entry after the first starts a new line.
/// </summary>
public class StatsGroup {
    public string title;
    public string statNames = string.Empty;
    public string statValues = string.Empty;

    public StatsGroup(string title) {
        this.title = title;
    }

    public void AddEntry(string statName, string statValue) {
        if (statNames.Length > 0) {
            statNames += "\n";
            statValues += "\n";
        }
        statNames += statName;
        statValues += statValue;
    }
}
