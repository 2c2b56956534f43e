using System.Collections.Generic;
using UnityEngine.UI;

public class ResultsDialog : MessageDialog
{
    public Text[] lines;

    /// <summary>
    /// One line for the player and for each bot: name, number of fish, total grams.
    /// </summary>
    public void FillTheLines()
    {
        var session = GameInformation.Instance.sessionManager;
        var players = new List<Player> { session.player };
        players.AddRange(session.bots);
        for (int i = 0; i < lines.Length && i < players.Count; i++)
        {
            lines[i].text = players[i].name + "  " + players[i].fishes.Count + "  " + players[i].TotalGrams() + " g";
        }
    }
}
