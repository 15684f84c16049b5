/*
 * Deserializes the configs text asset in Awake into four handler objects and publishes them
 * through the static Instance. Property names match regardless of case, and enums are read from
 * their names, so a value such as "timedVip" maps onto BoxCategory. Other managers, such as the
 * hole downloads, read Instance, so this Awake has to run before they use it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The game's configuration, read from Resources/configs: holes and environments, boxes,
/// lucky-shot prizes and the general values.
/// </summary>
public class ConfigurationManager : MonoBehaviour
{
    public static ConfigurationManager Instance { get; private set; }

    public GeneralConfigHandler GeneralConfigs { get; private set; }
    public LuckyShotConfigHandler LuckyShotConfigs { get; private set; }
    public HolesConfigHandler HolesConfigs { get; private set; }
    public BoxesConfigHandler BoxesConfigs { get; private set; }

    class Configs
    {
        public GeneralConfigHandler General { get; set; }
        public LuckyShotConfigHandler LuckyShot { get; set; }
        public HolesConfigHandler Holes { get; set; }
        public BoxesConfigHandler Boxes { get; set; }
    }

    void Awake()
    {
        Instance = this;
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        options.Converters.Add(new JsonStringEnumConverter());
        // A section absent from the file leaves its handler null.
        Configs configs = JsonSerializer.Deserialize<Configs>(Resources.Load<TextAsset>("configs").text, options);
        GeneralConfigs = configs.General;
        LuckyShotConfigs = configs.LuckyShot;
        HolesConfigs = configs.Holes;
        BoxesConfigs = configs.Boxes;
    }
}
