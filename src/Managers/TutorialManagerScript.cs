/*
 * Runs a networked tutorial as a queue of steps that exists only on the server. LateStart builds
 * the queue from the serialized actions, tells every client to swap in tutorial options, and then
 * pushes the first step's pause, darkening and text to all clients. Each client turns new taps,
 * swipes and virtual D-pad presses into commands. The server removes the head step only when the
 * reported action matches it, runs that step's finish event, and then either shows the next step
 * or ends the tutorial. Ending restores the saved options, records progress, saves and loads the
 * main menu.
 */
using CubedSnake.Data;
using CubedSnake.Objects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace CubedSnake.Managers
{
  public class TutorialManagerScript : NetworkBehaviour
  {
    [SerializeField] TutorialActionData[] actions;
    [SerializeField] AchievementObjectScript tutorialCompletedAchievement;
    [SerializeField] GameObject darkPanel;
    [SerializeField] Text tutorialText;

    /// <summary>
    /// Built only on the server in LateStart. It stays null on clients and outside a tutorial,
    /// which makes ServerFinishAction do nothing there and CurrentAction return null.
    /// </summary>
    Queue<TutorialActionData> actionQueue;
    /// <summary>
    /// Captured by RpcStart on each client and written back by RpcEndTutorial. Because the value is
    /// held per instance, the same object must receive both calls for the player's setting to come
    /// back.
    /// </summary>
    bool hadVirtualDPadEnabled;
    EDifficulty previousDifficulty;

    /// <summary>
    /// Last turn seen by TurnDown, so a held swipe fires only once; it starts at None
    /// and is shared by all instances.
    /// </summary>
    static ETurn lastTurn;
    /// <summary>
    /// Same edge detection as lastTurn, but for UniversalInput.DPadTurn, so a swipe and a D-pad
    /// press are tracked independently.
    /// </summary>
    static ETurn lastDPadTurn;

    [System.Obsolete]
    public TutorialActionData CurrentAction
    {
      get
      {
        return (actionQueue != null) ? (actionQueue.Count > 0) ? actionQueue.Peek() : null : null;
      }
    }

    /// <summary>
    /// Reading this getter updates lastTurn. A second read in the same frame returns None for an
    /// unchanged turn, so Update reads it once.
    /// </summary>
    public static ETurn TurnDown
    {
      get
      {
        ETurn turnDown = ETurn.None;
        ETurn currentTurn = UniversalInput.Turn;

        // Example over four frames with input Up, Up, None, Up: the getter returns Up, None, None,
        // Up. The release resets lastTurn to None, so a new press fires again.
        if(lastTurn == ETurn.None)
        {
          lastTurn = currentTurn;
          turnDown = currentTurn;
        }
        else if(lastTurn != currentTurn)
        {
          lastTurn = currentTurn;
          turnDown = currentTurn;
        }

        return turnDown;
      }
    }

    public static ETurn DPadTurnDown
    {
      get
      {
        ETurn turnDown = ETurn.None;
        ETurn currentTurn = UniversalInput.DPadTurn;

        if(lastDPadTurn == ETurn.None)
        {
          lastDPadTurn = currentTurn;
          turnDown = currentTurn;
        }
        else if(lastDPadTurn != currentTurn)
        {
          lastDPadTurn = currentTurn;
          turnDown = currentTurn;
        }

        return turnDown;
      }
    }

    public static TutorialManagerScript Instance { get; private set; }

    /// <summary>
    /// Only the head step can be finished; any other action is ignored, so steps cannot be skipped
    /// or done out of order. An empty queue ends the tutorial again.
    /// </summary>
    public void ServerFinishAction(ETutorialAction action)
    {
      if(isServer && GameManager.IsTutorial && actionQueue != null)
      {
        if(actionQueue.Count > 0)
        {
          TutorialActionData tutorialActionData = actionQueue.Peek();

          if(tutorialActionData.Action == action)
          {
            actionQueue.Dequeue();

            // Runs after the dequeue, so anything it reads through CurrentAction already sees the
            // next step.
            tutorialActionData.OnFinish.Invoke();

            if(actionQueue.Count > 0)
            {
              UpdateVisuals();
            }
            else
            {
              RpcEndTutorial(true);
            }
          }
        }
        else
        {
          RpcEndTutorial(true);
        }
      }
    }

    /// <summary>
    /// Precondition: the queue is not empty, because Peek throws on an empty queue. Both callers
    /// check the count first.
    /// </summary>
    void UpdateVisuals()
    {
      TutorialActionData tutorialActionData = actionQueue.Peek();

      // Sets the server's own time scale. RpcUpdateVisuals sets the same value on each client.
      // Update still runs at time scale 0, so input is read while paused.
      Time.timeScale = (!tutorialActionData.PauseGame) ? 1f : 0f;

      RpcUpdateVisuals(tutorialActionData.PauseGame, tutorialActionData.DarkenView, tutorialActionData.Text);
    }

    public void LateStart()
    {
      if(isServer && GameManager.IsTutorial)
      {
        // A new queue is copied from the array, so the serialized actions stay intact and each
        // call starts again from the first step.
        actionQueue = new Queue<TutorialActionData>(actions);

        // Sent before the first visuals and before a possible RpcEndTutorial, so on an empty
        // tutorial the options saved at the end are the player's own.
        RpcStart();

        if(actionQueue.Count > 0)
        {
          UpdateVisuals();
        }
        else
        {
          RpcEndTutorial(true);
        }
      }
    }

    /// <summary>
    /// Overrides the D-pad option that RpcStart switched off. The player's saved value replaces it
    /// when the tutorial ends.
    /// </summary>
    public void EnableDPad(bool enable)
    {
      RpcEnableDPad(enable);
    }

    void OnEnable()
    {
      // The first enabled instance wins. Later ones are not registered until it is disabled.
      if(Instance == null)
      {
        Instance = this;
      }
    }

    void OnDisable()
    {
      if(Instance == this)
      {
        Instance = null;
      }
    }

    void Update()
    {
      if(isClient && GameManager.IsTutorial)
      {
        if(UniversalInput.AnyKeyDown)
        {
          // A tap and a turn in the same frame send two commands. Only the one matching the head
          // step advances it.
          CmdFinishAction(ETutorialAction.Tap);
        }

        ETurn turn = TurnDown;

        // ETurn.None and any other value fall through without sending a command.
        switch(turn)
        {
          case ETurn.Up:
            CmdFinishAction(ETutorialAction.Up);
            break;

          case ETurn.Down:
            CmdFinishAction(ETutorialAction.Down);
            break;

          case ETurn.Left:
            CmdFinishAction(ETutorialAction.Left);
            break;

          case ETurn.Right:
            CmdFinishAction(ETutorialAction.Right);
            break;
        }

        ETurn dPadTurn = DPadTurnDown;

        switch(dPadTurn)
        {
          case ETurn.Up:
            CmdFinishAction(ETutorialAction.DPadUp);
            break;

          case ETurn.Down:
            CmdFinishAction(ETutorialAction.DPadDown);
            break;

          case ETurn.Left:
            CmdFinishAction(ETutorialAction.DPadLeft);
            break;

          case ETurn.Right:
            CmdFinishAction(ETutorialAction.DPadRight);
            break;
        }
      }
    }

    [ClientRpc]
    void RpcEndTutorial(bool completed)
    {
      if(SaveGame.Instance != null)
      {
        if(completed)
        {
          // Setting TutorialCompleted to true also sets TutorialSeen inside SaveGame, so the false
          // branch is what marks a tutorial as seen but not finished.
          SaveGame.Instance.TutorialCompleted = true;

          AchievementsManager.Achieve(tutorialCompletedAchievement, 0f);
        }
        else
        {
          SaveGame.Instance.TutorialSeen = true;
        }

        // Puts back the values RpcStart saved. If this client never received RpcStart, these are
        // the field defaults.
        SaveGame.Instance.Options.VirtualDPadEnabled = hadVirtualDPadEnabled;

        SaveGame.Instance.Options.Difficulty = previousDifficulty;

        SaveGame.Save();
      }

      // A step that paused the game would otherwise leave the main menu at time scale 0.
      Time.timeScale = 1f;

      LoadingSceneManager.LoadScene("MainMenuScene");
    }

    [ClientRpc]
    void RpcStart()
    {
      // Forces Easy difficulty and hides the virtual D-pad for the tutorial, keeping the old
      // values for RpcEndTutorial.
      if(SaveGame.Instance != null)
      {
        hadVirtualDPadEnabled = SaveGame.Instance.Options.VirtualDPadEnabled;
        SaveGame.Instance.Options.VirtualDPadEnabled = false;

        previousDifficulty = SaveGame.Instance.Options.Difficulty;
        SaveGame.Instance.Options.Difficulty = EDifficulty.Easy;
      }
    }

    [ClientRpc]
    void RpcUpdateVisuals(bool pauseGame, bool darkenView, string text)
    {
      Time.timeScale = (!pauseGame) ? 1f : 0f;

      if(darkPanel != null)
      {
        darkPanel.SetActive(darkenView);
      }

      if(tutorialText != null)
      {
        // Whitespace-only text hides the label instead of showing an empty box.
        tutorialText.gameObject.SetActive(text.Trim().Length > 0);
        tutorialText.text          = text;
        // Without the dark panel the text is white at half opacity. With the panel it is fully
        // opaque.
        tutorialText.color         = (!darkenView) ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
      }
    }

    [ClientRpc]
    public void RpcEnableDPad(bool enable)
    {
      if(SaveGame.Instance != null)
      {
        SaveGame.Instance.Options.VirtualDPadEnabled = enable;
      }
    }

    /// <summary>
    /// Executes on the server, so a client's reported action goes through the same head-step
    /// matching in ServerFinishAction.
    /// </summary>
    [Command]
    public void CmdFinishAction(ETutorialAction action)
    {
      ServerFinishAction(action);
    }
  }
}
