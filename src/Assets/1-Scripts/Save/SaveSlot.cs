/// <summary>
/// Bundles a play-time integer and a money value, both set through the constructor.
/// </summary>
public class SaveSlotInfo {
    public int playTime;
    public double money;

    public SaveSlotInfo(int playTime, double money) {
        this.playTime = playTime;
        this.money = money;
    }
}
