/*
 * Fills the attached Text at Start with the application version, the operating system and the
 * graphics device version. It also keeps the first enabled instance reachable through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Managers
{
  [RequireComponent(typeof(Text))]
  public class VersionManagerScript : MonoBehaviour
  {
    public static VersionManagerScript Instance { get; private set; }

    void OnEnable()
    {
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

    void Start()
    {
      Text textField = GetComponent<Text>();

      if(textField != null)
      {
        textField.text = Application.version
                       + " on " + SystemInfo.operatingSystem
                       + " (" + SystemInfo.graphicsDeviceVersion + ")";
      }
    }
  }
}
