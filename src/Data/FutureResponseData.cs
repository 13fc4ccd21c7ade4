using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A pending master server request; Response waits for it and reads its answer once.
  /// </summary>
  public class FutureResponseData : IDisposable
  {
    WWWTask task;
    ResponseData response;

    public FutureResponseData(WWWTask task)
    {
      this.task = task;
    }

    public bool IsDone
    {
      get
      {
        return task.WWW.isDone;
      }
    }

    /// <summary>
    /// Never null: an empty or unreadable answer gives an unsuccessful response.
    /// </summary>
    public ResponseData Response
    {
      get
      {
        if(response == null)
        {
          string text = task.String;

          try
          {
            response = (text.Length > 0) ? JsonUtility.FromJson<ResponseData>(text) : null;
          }
          catch(Exception e)
          {
            Debug.LogError(e);
          }

          if(response == null)
          {
            response = new ResponseData();
          }
        }

        return response;
      }
    }

    public void Dispose()
    {
      task.Dispose();
    }
  }
}
