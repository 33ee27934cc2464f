/*
 * Routes the Escape key, which Unity reports for Android's back button, to a static stack of
 * handlers that persists across scenes. The bottom handler is the base: Escape pops and calls any
 * handler above it, but only calls the base without removing it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Android back键事件链 
/// </summary>
public class m_BackListener : MonoBehaviour
{
    public delegate void BackHandler(GameObject button);
    static Stack<BackHandler> backStack = new Stack<BackHandler>();
    public static bool CanUseBackBtn
    { get; set; }
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        CanUseBackBtn = true;

    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Presses are ignored while CanUseBackBtn is false or the guide state is active. An
            // empty stack does nothing, and handlers always receive a null button.
            if (CanUseBackBtn == true && m_GameManager.gameState != GameState.Guide)
            {
                if (backStack.Count > 1)
                {
                    backStack.Pop()(null);
                }
                else if (backStack.Count == 1)
                {
                    backStack.Peek()(null);
                }
            }
        }
    }
    public static void PushBackMethod(BackHandler backHandler)
    {

        backStack.Push(backHandler);
    }

    public static void RemoveTopMethod()
    {
        if (backStack.Count > 1)
        {
            backStack.Pop();
        }
    }

    /// <summary>
    /// Replaces the whole chain with a new base; passing null leaves the stack empty.
    /// </summary>
    public static void ChangeBaseListner(BackHandler backHandler)
    {
        backStack.Clear();
        if (backHandler != null)
            backStack.Push(backHandler);
    }
}
