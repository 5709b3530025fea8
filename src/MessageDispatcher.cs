/*
 * Routes string messages between receivers by integer ID. Receivers register to get an ID and can
 * carry string tags. Senders address one ID, every unit, or the union of several tags, and each
 * delivery calls onMessageReceived at once with its own new MDMessage. All registries are static
 * and stay null until createMessageDispatcher runs, so it must come first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MDMessage {
    public int sender;
    public string messageType;
    public string messageDataString;

    public MDMessage(int _sender, string _messageType, string _messageDataString) {
        sender = _sender;
        messageType = _messageType;
        messageDataString = _messageDataString;
    }
}

public class mds {
    public IMessageReceiver rec;
    public MDMessage mes;
}


// Message Dispatcher - controls message transportation between different units
public class MessageDispatcher {
    /// <summary>
    /// Receiver ID to its tags. It mirrors tagsUnits, and the tag methods keep both in step.
    /// </summary>
    public static Dictionary<int, List<string>> tags;
    public static Dictionary<string, Dictionary<int, IMessageReceiver>> tagsUnits;
    public const int SENDER_UNKNOWN = -1;
    /// <summary>
    /// Starts at 0, so the first ID handed out is 1. IDs are never reused.
    /// </summary>
    public static int idCount;

    public static Dictionary<int, IMessageReceiver> units = null;
    protected static MessageDispatcher _self;

    public MessageDispatcher() {
    }

    public static MessageDispatcher Self {
        get { return _self; }
    }

    /// <summary>
    /// A later call keeps the instance and idCount but replaces all registries, which drops every
    /// registered receiver and tag.
    /// </summary>
    public static void createMessageDispatcher() {
        if (_self == null)
            _self = new MessageDispatcher();
        units = new Dictionary<int, IMessageReceiver>();
        tags = new Dictionary<int, List<string>>();
        tagsUnits = new Dictionary<string, Dictionary<int, IMessageReceiver>>();
    }

    public static void registerReceiver(IMessageReceiver unit) {
        unit.setID(getFreeID());
        units[unit.getID()] = unit;
    }

    public static void unregisterReceiver(IMessageReceiver unit) {
        untagAll(unit);
        units.Remove(unit.getID());
        // Sets the receiver's ID back to 0, which getFreeID never hands out.
        unit.setID(0);
    }

    public static void tagReceiver(IMessageReceiver unit, string tag) {
        if (!tags.ContainsKey(unit.getID()))
            tags[unit.getID()] = new List<string>();
        // Adding the same tag twice does nothing.
        if (tags[unit.getID()].Contains(tag))
            return;
        tags[unit.getID()].Add(tag);
        if (!tagsUnits.ContainsKey(tag))
            tagsUnits[tag] = new Dictionary<int, IMessageReceiver>();
        tagsUnits[tag][unit.getID()] = unit;
    }

    public static bool isTagged(IMessageReceiver unit, string tag) {
        Dictionary<int, IMessageReceiver> tagUnits;
        if (!tagsUnits.TryGetValue(tag, out tagUnits))
            return false;
        if (!tagUnits.ContainsKey(unit.getID()))
            return false;
        return true;
    }

    public static List<string> getAllUnitTags(IMessageReceiver unit) {
        List<string> resultTags = new List<string>();
        // Builds the answer by scanning every tag in tagsUnits, not by reading tags.
        foreach (KeyValuePair<string, Dictionary<int, IMessageReceiver>> tu in tagsUnits) {
            if (tu.Value.ContainsKey(unit.getID())) {
                resultTags.Add(tu.Key);
            }
        }

        return resultTags;
    }

    public static void untagReceiver(GameUnit unit, string tag) {
        if (!tags.ContainsKey(unit.getID()))
            return;
        if (!tags[unit.getID()].Contains(tag))
            return;
        tagsUnits[tag].Remove(unit.getID());
        tags[unit.getID()].Remove(tag);
    }

    public static void untagAll(IMessageReceiver unit) {
        if (!tags.ContainsKey(unit.getID()))
            return;
        foreach (string tag in tags[unit.getID()]) {
            tagsUnits[tag].Remove(unit.getID());
        }

        tags.Remove(unit.getID());
    }

    public static int getFreeID() {
        return ++idCount;
    }

    // Manages "from" sends message to "to" unit and dispatches it immediatelly
    public void sendMessage(int from, int to, string messageType, string messageData) {
        // Messages to an unknown ID are dropped without notice.
        if (!units.ContainsKey(to))
            return;
        units[to].onMessageReceived(new MDMessage(from, messageType, messageData));
    }

    // Manages "from" sends message to all units and dispatches it immediatelly
    public void broadcastMessage(int from, string messageType, string messageData) {
        // Handlers called here must not register or unregister receivers, because changing the
        // dictionary while it is being enumerated throws.
        foreach (KeyValuePair<int, IMessageReceiver> u in units) {
            u.Value.onMessageReceived(new MDMessage(from, messageType, messageData));
        }
    }

    // Manages "from" sends message to "to" group of units and dispatches it immediatelly
    public void sendMessageToGroup(int from, string messageType, string messageData, params string[] categoriesTag) {
        // Records who has already been sent the message. A unit tagged "a" and "b" that is sent to
        // ("a","b") gets one message, not two. Unknown tags are skipped.
        Dictionary<int, bool> sent = new Dictionary<int, bool>();
        foreach (string categoryTag in categoriesTag) {
            if (!tagsUnits.ContainsKey(categoryTag))
                continue;
            foreach (KeyValuePair<int, IMessageReceiver> u in tagsUnits[categoryTag]) {
                if (sent.ContainsKey(u.Key))
                    continue;
                u.Value.onMessageReceived(new MDMessage(from, messageType, messageData));
                sent[u.Key] = true;
            }
        }
    }

    public void update() {
    }
}
