/*
 * Keeps one static multicast delegate per game phase and a registry of GameActionInvoker entries
 * that records which action was attached to which phase under which UID. RegisterEvent stores an
 * entry and subscribes its action, TriggerEvent invokes the delegate for a phase, and
 * UnregisterEvent or UnregisterAllEvents use the registry to subtract actions again. All state is
 * static and shared, so the registry and the delegates have to change together; editing
 * gameActionInvokers alone, as RemoveGameAction does, leaves the action subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameEvents
{
    /// <summary>
    /// Each field is null until an action is added for its phase, and becomes null again once every
    /// action is subtracted, which is why TriggerEvent checks before invoking.
    /// </summary>
    public static GameAction OnInitialization = null, 
                             OnStartMotion    = null, 
                             OnStartGamePlay  = null, 
                             OnEndGamePlay    = null, 
                             OnRestart        = null;

    /// <summary>
    /// Registry of subscribed actions; stays null until the first RegisterEvent or
    /// UnregisterAllEvents call creates it, so every reader checks for null. Entries with UID 0 are
    /// never stored here.
    /// </summary>
    public static List<GameActionInvoker> gameActionInvokers = null;

    /// <summary>
    /// Counter behind the auto-assigned UIDs of RegisterEvent(GameEvent, GameAction), shared by all
    /// callers.
    /// </summary>
    public static uint eventID = 0;

    /// <summary>
    /// Invokes the delegate for the given phase synchronously, its handlers running in the order
    /// they were added; a phase with no handlers does nothing, and a value outside the five cases
    /// is ignored.
    /// </summary>
    public static void TriggerEvent(GameEvent gameEvent)
    {
        switch (gameEvent)
        {
            case GameEvent.on_initialization:
                if (OnInitialization != null) OnInitialization();
                break;

            case GameEvent.on_start_motion:
                if (OnStartMotion != null) OnStartMotion();
                break;

            case GameEvent.on_start_gameplay:
                if (OnStartGamePlay != null) OnStartGamePlay();
                break;

            case GameEvent.on_end_gameplay:
                if (OnEndGamePlay != null) OnEndGamePlay();
                break;

            case GameEvent.on_restart:
                if (OnRestart != null) OnRestart();
                break;
        }
    }

    /// <summary>
    /// Linear search returning the first entry with the UID, or null when there is none or the
    /// registry is null or empty. With duplicate UIDs, UnregisterEvent relies on this always
    /// returning the earliest one.
    /// </summary>
    public static GameActionInvoker GetGameActionInvoker(uint gameActionUID)
    {
        if (gameActionInvokers != null && gameActionInvokers.Count > 0)
        {
            for (int i=0; i < gameActionInvokers.Count; i++)
            {
                if (gameActionInvokers[i].actionUID == gameActionUID)
                {
                    return gameActionInvokers[i];
                }
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// Only edits the registry: the action stays attached to its delegate. Each pass of the outer
    /// loop removes at most the first entry with the UID, and the loop bound rereads Count as the
    /// list shrinks.
    /// </summary>
    public static void RemoveGameAction(uint gameActionUID)
    {
        if (gameActionInvokers != null && gameActionInvokers.Count > 0)
        {
            for (int i=0; i < gameActionInvokers.Count; i++)
            {
                for (int j=0; j < gameActionInvokers.Count; j++)
                {
                    if (gameActionInvokers[j].actionUID == gameActionUID)
                    {
                        gameActionInvokers.RemoveAt(j);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same search as GetGameActionInvoker, reporting only whether a match exists.
    /// </summary>
    public static bool GameActionExists(uint gameActionUID)
    {
        if (gameActionInvokers != null && gameActionInvokers.Count > 0)
        {
            for (int i=0; i < gameActionInvokers.Count; i++)
            {
                if (gameActionInvokers[i].actionUID == gameActionUID)
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }
    

    /// <summary>
    /// Subtracts each stored entry's action from the delegate of its phase, then replaces the
    /// registry with a new empty list, also when it was null. Actions registered with UID 0 were
    /// never stored, so they stay attached.
    /// </summary>
    public static void UnregisterAllEvents() 
    {
        if (gameActionInvokers != null)
        {
            for (int i=0; i< gameActionInvokers.Count; i++)
            {
                uint targetEventUID = gameActionInvokers[i].actionUID;

                if (GameActionExists(targetEventUID))
                {
                    // Each entry subtracts its own action, so duplicates sharing a UID are all
                    // detached.
                    switch (gameActionInvokers[i].triggerEvent)
                    {
                        case GameEvent.on_initialization:
                            OnInitialization -= gameActionInvokers[i].action;
                            break;

                        case GameEvent.on_start_motion:
                            OnStartMotion -= gameActionInvokers[i].action;
                            break;

                        case GameEvent.on_start_gameplay:
                            OnStartGamePlay -= gameActionInvokers[i].action;
                            break;

                        case GameEvent.on_end_gameplay:
                            OnEndGamePlay -= gameActionInvokers[i].action;
                            break;

                        case GameEvent.on_restart:
                            OnRestart -= gameActionInvokers[i].action;
                            break;
                    }
                }
            }
        }

        gameActionInvokers = new List<GameActionInvoker>();
    }

    /// <summary>
    /// Loops until no entry with the UID remains: each pass looks up the first match, subtracts its
    /// action from its phase's delegate and removes that entry. Example: two entries with UID 7 on
    /// on_restart take two passes and leave OnRestart without either action.
    /// </summary>
    public static void UnregisterEvent(uint actionInvokerUID)
    {
        while (GameActionExists(actionInvokerUID)) 
        {
            switch (GetGameActionInvoker(actionInvokerUID).triggerEvent)
            {
                case GameEvent.on_initialization:
                    OnInitialization -= GetGameActionInvoker(actionInvokerUID).action;
                    break;

                case GameEvent.on_start_motion:
                    OnStartMotion -= GetGameActionInvoker(actionInvokerUID).action;
                    break;

                case GameEvent.on_start_gameplay:
                    OnStartGamePlay -= GetGameActionInvoker(actionInvokerUID).action;
                    break;

                case GameEvent.on_end_gameplay:
                    OnEndGamePlay -= GetGameActionInvoker(actionInvokerUID).action;
                    break;

                case GameEvent.on_restart:
                    OnRestart -= GetGameActionInvoker(actionInvokerUID).action;
                    break;
            }

            // Removes the entry whose action was subtracted above; duplicates follow in turn.
            gameActionInvokers.Remove(GetGameActionInvoker(actionInvokerUID));
        }
    }

    /// <summary>
    /// eventID is incremented before use, so auto-assigned UIDs start at 1; UID 0 is never stored.
    /// </summary>
    public static void RegisterEvent(GameEvent gameEvent, GameAction action)
    {
        // The constructor's default leaves allowMultiInvokation false; a freshly incremented UID
        // only meets the duplicate check below if an entry was registered explicitly with the same
        // number.
        RegisterEvent(
            new GameActionInvoker(++eventID, gameEvent, action)
            );
    }

    /// <summary>
    /// Stores the entry and attaches its action to the delegate of its phase. The duplicate check
    /// reads allowMultiInvokation from the entry already stored, not from the new one: if the first
    /// entry with UID 5 allows it, a second UID 5 entry is stored and subscribed and the phase runs
    /// both actions; if not, the call logs and returns without subscribing.
    /// </summary>
    public static void RegisterEvent(GameActionInvoker actionInvoker)
    {
        if (gameActionInvokers == null)
        {
            gameActionInvokers = new List<GameActionInvoker>();
        }

        if (GameActionExists(actionInvoker.actionUID))
        {
            if (!GetGameActionInvoker(actionInvoker.actionUID).allowMultiInvokation)
            {
                Debug.Log("Non multi-invokable action can not be registered few times!");
                return;
            }
        }

        // UID 0 actions are subscribed but not stored, so no UID lookup finds or unregisters them
        // and they never trip the duplicate check.
        if (actionInvoker.actionUID != 0)
        {
            gameActionInvokers.Add(actionInvoker);
        }

        switch (actionInvoker.triggerEvent)
        {
            case GameEvent.on_initialization:
                OnInitialization += actionInvoker.action;
                break;

            case GameEvent.on_start_motion:
                OnStartMotion += actionInvoker.action;
                break;

            case GameEvent.on_start_gameplay:
                OnStartGamePlay += actionInvoker.action;
                break;

            case GameEvent.on_end_gameplay:
                OnEndGamePlay += actionInvoker.action;
                break;

            case GameEvent.on_restart:
                OnRestart += actionInvoker.action;
                break;
        }
    }
}

/// <summary>
/// Registry record pairing an action with the phase it is attached to and the UID used to find it
/// again.
/// </summary>
public class GameActionInvoker
{
    public uint actionUID;
    public GameEvent triggerEvent;
    /// <summary>
    /// Read from the first stored entry of a UID when another entry with that UID is registered.
    /// </summary>
    public bool allowMultiInvokation;

    /// <summary>
    /// Field default that the constructor body always replaces with its _action argument.
    /// </summary>
    public GameAction action = delegate { 
        Debug.LogError("Undefined action at action invoker!"); 
        return; 
    };

    public GameActionInvoker(uint _actionUID, GameEvent _triggerEvent, GameAction _action, bool _ami = false)
    {
        this.actionUID = _actionUID;
        this.triggerEvent = _triggerEvent;
        this.action = _action;
        this.allowMultiInvokation = _ami;
    }
}
