/*
 * Keeps a static map from message names to handler lists, and calls every non-null handler for a
 * message synchronously when that message is broadcast. Because the map is static, subscriptions
 * outlive scenes and objects until they are removed or Reset runs, so subscribers pair each
 * Observe with a Remove.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Dispatch
{
    static Dictionary<string, List<Action<Notification>>> mListeners = new Dictionary<string, List<Action<Notification>>>();

    public static void Observe(string message, Action<Notification> target)
    {
        if (!mListeners.ContainsKey(message))
        {
            mListeners.Add(message, new List<Action<Notification>>());
        }

        List<Action<Notification>> recievers = mListeners[message];
        
        // Duplicates are skipped, so a handler runs at most once per broadcast however often it
        // observes.
        if (!recievers.Contains(target))
        {
            recievers.Add(target);
        }
    }

    public static void Remove(string message, Action<Notification> target)
    {
        if (mListeners.ContainsKey(message))
        {
            List<Action<Notification>> recievers = mListeners[message];
            if (recievers != null && target != null)
            {
                if (recievers.Contains(target))
                {
                    recievers.Remove(target);
                }
            }
        }
    }

    /// <summary>
    /// Empties the list but keeps the key, so later Observe calls reuse it.
    /// </summary>
    public static void Remove(string message)
    {
        if (mListeners.ContainsKey(message))
        {
            List<Action<Notification>> recievers = mListeners[message];
            if (recievers != null)
            {
                recievers.Clear();
            }
        }
    }

    public static void Reset()
    {
        mListeners = new Dictionary<string, List<Action<Notification>>>();
    }

    public static void Broadcast(Notification notification)
    {
        // A message that nobody observes is dropped silently.
        if (mListeners.ContainsKey(notification.Message))
        {
            // Iterating a copy lets handlers call Observe or Remove during a broadcast, as
            // Game.OnSceneFadeComplete does, without breaking the loop. Such changes take effect
            // from the next broadcast.
            List<Action<Notification>> recievers = new List<Action<Notification>>(mListeners[notification.Message]);
            List<Action<Notification>> removers = new List<Action<Notification>>();

            foreach (Action<Notification> action in recievers)
            {
                if (action != null)
                {
                    action(notification);
                }
                else
                {
                    removers.Add(action);
                }
            }

            if (removers.Count > 0)
            {
                foreach (Action<Notification> remove in removers)
                {
                    if (recievers.Contains(remove))
                    {
                        recievers.Remove(remove);
                    }
                }
            }
        }
    }
}
