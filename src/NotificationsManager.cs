/*
 * Defines the notification types and keeps the notifications waiting to be shown as a list,
 * exposed through a singleton set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GolfNotification
{
    public enum NotificationType
    {
        FriendOnline,
        FreeCoins,
        LuckyShot
    }

    /// <summary>The in-game notifications waiting to be shown.</summary>
    public class NotificationsManager : MonoBehaviour
    {
        public static NotificationsManager Instance { get; private set; }

        public List<NotificationType> Pending { get; private set; } = new List<NotificationType>();

        void Awake()
        {
            Instance = this;
        }

        public void RemoveNotificationsOfType(NotificationType type)
        {
            // Removes every pending entry of the type, duplicates included, and keeps the others
            // in order.
            Pending.RemoveAll(n => n == type);
        }
    }
}
