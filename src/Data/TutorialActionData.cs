using System;
using UnityEngine;
using UnityEngine.Events;

namespace CubedSnake.Data
{
  /// <summary>
  /// One tutorial step: the action that finishes it, what runs then, and how the step is shown.
  /// </summary>
  [Serializable]
  public class TutorialActionData
  {
    [SerializeField] ETutorialAction action;
    [SerializeField] UnityEvent onFinish = new UnityEvent();
    [SerializeField] bool pauseGame;
    [SerializeField] bool darkenView;
    [SerializeField] [TextArea] string text;

    public ETutorialAction Action
    {
      get
      {
        return action;
      }
    }

    public UnityEvent OnFinish
    {
      get
      {
        return onFinish;
      }
    }

    public bool PauseGame
    {
      get
      {
        return pauseGame;
      }
    }

    public bool DarkenView
    {
      get
      {
        return darkenView;
      }
    }

    public string Text
    {
      get
      {
        return text;
      }
    }
  }
}
