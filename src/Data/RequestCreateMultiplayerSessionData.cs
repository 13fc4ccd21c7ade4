using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// Logs in (an empty userUUID makes a new user) with the player's name and avatar, the avatar
  /// sent as its PNG bytes in base64 (empty without an avatar).
  /// </summary>
  [Serializable]
  public class RequestCreateMultiplayerSessionData
  {
    [SerializeField] string userUUID;
    [SerializeField] string name;
    [SerializeField] string avatar;

    public RequestCreateMultiplayerSessionData(string userUUID, string name, Texture2D avatar)
    {
      this.userUUID = userUUID;
      this.name = name;
      this.avatar = (avatar != null) ? Convert.ToBase64String(avatar.EncodeToPNG()) : string.Empty;
    }
  }
}
