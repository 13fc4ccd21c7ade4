/*
 * Wraps a Unity WWW request with a timeout and turns it into a blocking read. LoadURL starts a
 * GET, or a POST when post data is given. Reading Bytes or String then waits until the request
 * finishes or the timeout passes. A timeout or a disposed task yields an empty array.
 */
using System;
using System.Text;
using UnityEngine;

namespace CubedSnake
{
  public class WWWTask : IDisposable
  {
    DateTime launchTime;
    /// <summary>
    /// In milliseconds, measured from construction rather than from the read.
    /// </summary>
    double timeout;

    WWWTask(string url, double timeout)
    {
      launchTime = DateTime.Now;
      this.timeout = timeout;

      WWW = new WWW(url);
    }

    WWWTask(string url, byte[] postData, double timeout)
    {
      launchTime = DateTime.Now;
      this.timeout = timeout;

      Debug.Log("Post data: " + Encoding.UTF8.GetString(postData));

      WWW = new WWW(url, postData);
    }

    public byte[] Bytes
    {
      get
      {
        byte[] bytes = null;

        bool handshake = true;

        if(WWW != null)
        {
          // Busy-waits on the calling thread. With a 5000 ms timeout, a read made 6 s after launch
          // on an unfinished request returns an empty array at once.
          while(!WWW.isDone)
          {
            if((DateTime.Now - launchTime).TotalMilliseconds >= timeout)
            {
              handshake = false;

              break;
            }
          }

          if(handshake)
          {
            bytes = WWW.bytes;
          }
        }

        // Covers a disposed task and a timeout, so callers never receive null.
        if(bytes == null)
        {
          bytes = new byte[0];
        }

        return bytes;
      }
    }

    public string String
    {
      get
      {
        // Decodes as UTF-8. A timeout gives an empty string.
        return Encoding.UTF8.GetString(Bytes);
      }
    }

    public WWW WWW { get; private set; }

    public static WWWTask LoadURL(string url, double timeout)
    {
      return new WWWTask(url, timeout);
    }

    public static WWWTask LoadURL(string url, byte[] postData, double timeout)
    {
      return new WWWTask(url, postData, timeout);
    }

    public void Dispose()
    {
      if(WWW != null)
      {
        WWW.Dispose();
        WWW = null;
      }
    }
  }
}
