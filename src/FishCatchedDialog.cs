using UnityEngine.UI;

public class FishCatchedDialog : MessageDialog
{
    public Text silverLabel;
    public Text goldLabel;

    /// <summary>
    /// Shows the silver and gold that the fish earns.
    /// </summary>
    public void SetLootAmount(Fish fish)
    {
        silverLabel.text = "+" + Player.SilverLoot(fish);
        goldLabel.text = "+" + Player.GoldLoot(fish);
    }
}
