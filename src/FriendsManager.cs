/*
 * Holds the friend list last received, replacing the previous one with the given list itself, and
 * exposes it through the static Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps the player's friend list.</summary>
public class FriendsManager : MonoBehaviour
{
    public static FriendsManager Instance { get; private set; }

    public List<golf.friend_info> Friends { get; private set; } = new List<golf.friend_info>();

    void Awake()
    {
        Instance = this;
    }

    public void OnFriendsListReceived(List<golf.friend_info> friends)
    {
        Friends = friends;
    }
}
