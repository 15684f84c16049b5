/*
 * Keeps the lucky-shot prize configs, each an id with a prize tag, and finds one by id.
 */
using System.Collections.Generic;

/// <summary>The lucky-shot prize sets by prize id.</summary>
public class LuckyShotConfigHandler
{
    public class LuckyShotPrizeConfig
    {
        public int Id { get; set; }
        public string PrizeTag { get; set; }
    }

    public List<LuckyShotPrizeConfig> Prizes { get; set; } = new List<LuckyShotPrizeConfig>();

    public LuckyShotPrizeConfig GetGoldenShotPrizesConfig(int prizeId)
    {
        // Returns the first config whose Id matches, or null when none does.
        return Prizes.Find(p => p.Id == prizeId);
    }
}
