namespace CubedSnake
{
  public enum EGamemode
  {
    Classic,
    FeastRally,
    Meteorites,
    MultiColor
  }

  /// <summary>
  /// The value indexes the difficulty translations and colours, so keep the order.
  /// </summary>
  public enum EDifficulty
  {
    Easy,
    Medium,
    Hard
  }

  /// <summary>
  /// None is the default value; Invalid is the touch pad's turn before its first swipe.
  /// </summary>
  public enum ETurn
  {
    None,
    Up,
    Down,
    Left,
    Right,
    Invalid
  }

  public enum EEffect
  {
    None,
    Inverse,
    Ghost
  }

  public enum EPellet
  {
    Pellet,
    PowerUp,
    Effect
  }

  public enum EPowerUp
  {
    None
  }

  public enum EInventoryItemType
  {
    SnakeSkin,
    StageSkin,
    SnakeColorModifier,
    StageColorModifier,
    DeathAnimation
  }

  public enum ESkinType
  {
    Snake,
    Stage
  }

  public enum ECubeSide
  {
    Top,
    Bottom,
    Front,
    Back,
    Left,
    Right
  }

  public enum EDialogType
  {
    Info,
    Warning,
    Error
  }

  public enum ETutorialAction
  {
    Tap,
    Up,
    Down,
    Left,
    Right,
    DPadUp,
    DPadDown,
    DPadLeft,
    DPadRight
  }
}
