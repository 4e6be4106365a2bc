/*
 * Keeps a stack of back actions; on each tick where Escape is released while enabled, it runs only
 * the most recently pushed action and leaves it on the stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class BackButtonManager : ITickable
{
    public bool enabled = true;
    
    private Stack<Action> _actions = new Stack<Action>();

    public void Tick()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (enabled && _actions.Count > 0)
            {
                _actions.Peek()();
            }
        }
    }

    public void Push(Action action)
    {
        _actions.Push(action);
    }

    public void Pop(Action action)
    {
        _actions.Pop();
    }

    public void Clear()
    {
        _actions.Clear();
    }
}
