/*
 * Tracks the open notification windows and gives each a slot index, reusing the lowest freed slot.
 * AddNotification takes a slot, subscribes to the window's events and shows it. The window's
 * closing event frees the slot and its close event removes it from the list, while clicks are
 * raised again as NotificationClick. CloseNotification asks the matching windows to close, and the
 * result comes back through those same events.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace TalveRa
{
    class NotificationManager
    {
        public delegate void NotificationClickEventHandler(object sender, string afterClick);
        public event NotificationClickEventHandler NotificationClick;

        /// <summary>
        /// Slot use by index: true while a window holds that slot. The list only grows; freed slots
        /// are set to false and reused.
        /// </summary>
        private List<bool> Positions;
        private List<NotificationWindow> Notifications;

        public NotificationManager()
        {
            Notifications = new List<NotificationWindow>();
            Positions = new List<bool>();
        }

        /// <summary>
        /// Returns the first free slot or appends a new one. With [true, false, true] it marks and
        /// returns 1; with [true, true] it appends and returns 2.
        /// </summary>
        private int GetPosition()
        {
            for (int i = 0; i < Positions.Count; i++)
            {
                if (!Positions[i])
                {
                    Positions[i] = true;
                    return i;
                }
            }

            Positions.Add(true);

            return Positions.Count > 0 ? Positions.Count - 1 : 0;
        }

        public void AddNotification(string title, string message, string tag, string afterClick)
        {
            NotificationWindow notification = new NotificationWindow(title, message, afterClick, GetPosition());
            notification.ShowInTaskbar = false;
            notification.Topmost = true;
            notification.ResizeMode = ResizeMode.NoResize;
            notification.NotificationTag = tag;
            notification.NotificationClick += OnNotificationClick;
            notification.NotificationClose += OnNotificationClosed;
            notification.NotificationClosing += OnNotificationClosing;
            notification.Show();
            Notifications.Add(notification);
        }

        public void CloseNotification(string[] tags)
        {
            // Targets are collected first because closing a window can raise NotificationClose,
            // which removes it from Notifications while the list is being enumerated.
            List<NotificationWindow> toClose = new List<NotificationWindow>();

            // An empty tags array closes every notification. Empty strings in a non-empty array
            // are skipped, and a window matching several tags is added once for each.
            if (tags.Length == 0)
            {
                toClose.AddRange(Notifications);
            }
            else
            {
                foreach (string tag in tags)
                {
                    if (tag == "") continue;

                    foreach (NotificationWindow notification in Notifications)
                    {
                        if (notification.NotificationTag == tag)
                        {
                            toClose.Add(notification);
                        }
                    }
                }
            }

            foreach (NotificationWindow x in toClose)
            {
                x.CloseNotification();
            }
        }

        private void OnNotificationClick(object sender, string afterClick)
        {
            if (NotificationClick != null)
            {
                NotificationClick(sender, afterClick);
            }
        }

        private void OnNotificationClosed(object sender)
        {
            NotificationWindow notification = sender as NotificationWindow;
            if (notification != null)
            {
                Notifications.Remove(notification);
            }
        }

        /// <summary>
        /// Frees the slot for reuse; a position outside the list is ignored.
        /// </summary>
        private void OnNotificationClosing(object sender, int position)
        {
            if (position < Positions.Count)
            {
                Positions[position] = false;
            }
        }
    }
}
