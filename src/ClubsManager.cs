/*
 * Reads the clubs array of the items text asset into an id-keyed table in Awake, and treats the id
 * list of customization slot 2 as the equipped clubs. Terrain lookups scan that list and return
 * the first known club that matches. EquipClub edits the same list in place, so
 * CustomizationDataHolder sees the change. UtilizeClub puts the club for a terrain into
 * CurrentClub, which becomes null when none is equipped for it.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The club catalogue (Resources/items) and the local player's clubs: one equipped per terrain,
/// kept in slot 2 of the customization data.
/// </summary>
public class ClubsManager : MonoBehaviour
{
    readonly Dictionary<int, Club> clubs = new Dictionary<int, Club>();

    public Club CurrentClub { get; private set; }
    public int[] GoldenShotStats { get; private set; }

    void Awake()
    {
        JsonElement root = JsonDocument.Parse(Resources.Load<TextAsset>("items").text).RootElement;
        foreach (JsonElement club in root.GetProperty("clubs").EnumerateArray())
        {
            var data = new Club
            {
                Id = club.GetProperty("id").GetInt32(),
                Tag = club.GetProperty("tag").GetString(),
                Terrain = System.Enum.Parse<TerrainType>(club.GetProperty("terrain").GetString())
            };
            clubs[data.Id] = data;
        }
    }

    public Club GetClub(int clubId)
    {
        Club club;
        return clubs.TryGetValue(clubId, out club) ? club : null;
    }

    public List<int> getEquippedClubs()
    {
        // This is the holder's stored list itself, which is why EquipClub can change the equipment
        // through it.
        return Manager<CustomizationDataHolder>.Instance.GetItems(2);
    }

    public Club GetEquippedClubForTerrainType(TerrainType terrain)
    {
        foreach (int clubId in getEquippedClubs())
        {
            Club club = GetClub(clubId);
            // Ids with no catalogue entry are skipped.
            if (club != null && club.Terrain == terrain)
            {
                return club;
            }
        }
        return null;
    }

    /// <summary>The club replaces the equipped one of its terrain.</summary>
    public void EquipClub(int clubId)
    {
        Club club = GetClub(clubId);
        if (club == null)
        {
            Debug.LogWarning("Unknown club " + clubId);
            return;
        }
        // Every equipped club of the same terrain is removed before the new id is appended; an
        // unknown club returned earlier, leaving the list untouched.
        getEquippedClubs().RemoveAll(id => GetClub(id) != null && GetClub(id).Terrain == club.Terrain);
        getEquippedClubs().Add(clubId);
    }

    public void UtilizeClub(TerrainType terrain)
    {
        CurrentClub = GetEquippedClubForTerrainType(terrain);
    }

    public void SetStatsForGoldenShot(int[] stats)
    {
        GoldenShotStats = stats;
    }
}
